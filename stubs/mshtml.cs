// Stand-in for Internet Explorer's mshtml interop assembly (no registry serves it): only the
// members that WinControls.Controls.WebControls.WebControl calls. Mono's WebBrowser has no engine,
// so nothing implements these at run time; they let the web-based controls compile.
namespace mshtml
{
    public interface IHTMLScriptElement
    {
        string text { get; set; }
    }

    public interface IHTMLStyleSheetsCollection
    {
        int length { get; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface IHTMLDocument2
    {
        IHTMLStyleSheetsCollection styleSheets { get; }

        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
    }
}
