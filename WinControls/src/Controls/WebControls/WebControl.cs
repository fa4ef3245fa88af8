/*
 * Hosts a WinForms WebBrowser whose pages are built by subclasses and linked to .NET in both
 * directions. OnLoad registers a MyScriptObject as window.external and opens about:blank. Each
 * time a document completes, DocumentCompleted injects an error alert, the subclass script and a
 * Globals.callback helper, adds the subclass CSS and the base styles, then replays queued script
 * calls. From the page, Globals.callback sends its arguments as JSON to MyScriptObject.Recall,
 * which passes them on to the subclass's OnCallbackHandler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using mshtml;

namespace WinControls.Controls.WebControls
{
    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public abstract class WebControl : BaseControl
    {
        protected readonly WebBrowser WebBrowser;

        /// <summary>
        /// When false, dragging inside the page body is cancelled on every document load.
        /// </summary>
        private readonly bool _enableDragBehaviour;
        /// <summary>
        /// Script function names and arguments, queued in call order until a document with a body
        /// exists.
        /// </summary>
        private readonly List<Tuple<string, object[]>> _postponedCalls;

        protected WebControl(bool enableDragBehaviour)
        {
            _enableDragBehaviour = enableDragBehaviour;
            _postponedCalls = new List<Tuple<string, object[]>>();
            WebBrowser = new WebBrowser();
            SuspendLayout();

            WebBrowser.Dock = DockStyle.Fill;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(WebBrowser);
            Name = "WebControl";
            Size = new Size(125, 72);
            ResumeLayout(false);
        }

        protected WebControl() : this(false) { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // ObjectForScripting and the DocumentCompleted handler are set before navigating, so
            // the first completed document can already reach window.external and gets its script
            // injected.
            WebBrowser.ObjectForScripting = new MyScriptObject(this);
            WebBrowser.ScriptErrorsSuppressed = true;
            WebBrowser.DocumentCompleted += DocumentCompleted;
            WebBrowser.Url = new Uri("about:blank", UriKind.Absolute);
        }

        /// <summary>
        /// Setting DocumentText starts a new document load, so DocumentCompleted runs again and
        /// injects script and CSS into the new page.
        /// </summary>
        protected void LoadHtml(string html)
        {
            if (WebBrowser.Document != null)
                WebBrowser.Document.Write(string.Empty);

            WebBrowser.DocumentText = html;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && WebBrowser != null)
                WebBrowser.Dispose();

            base.Dispose(disposing);
        }

        abstract protected string GenerateScript();
        abstract protected string GenerateCss();

        public void InvokeScript(string functionName) 
        {
            InvokeScript(functionName, null);
        }

        /// <summary>
        /// Both Document and Body must exist; otherwise the call is queued and replayed, in order,
        /// at the end of the next DocumentCompleted.
        /// </summary>
        public void InvokeScript(string functionName, params object[] arguments)
        {
            if(WebBrowser.Document != null && WebBrowser.Document.Body != null)
                WebBrowser.Document.InvokeScript(functionName, arguments);
            else
                _postponedCalls.Add(new Tuple<string, object[]>(functionName, arguments));
        }

        /// <summary>
        /// Receives the callback name and the remaining values as JsonElement objects; either may
        /// be null when Recall failed to parse the message.
        /// </summary>
        public abstract void OnCallbackHandler(string eventName, object[] arguments);

        private void DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // at this point the web browser may not yet be ready so needs to be checked and if not then just postpone
            if (WebBrowser.Document == null)
                return;

            // if the body is empty then also postpone
            if (WebBrowser.Document.Body == null)
                return;

            // The onerror handler shows every page script error as an alert with its message,
            // source, line and column.
            var script = "window.onerror = function(message, source, lineno, colno, error) {alert(\"ERROR: \" + message + \"\\n\" + source + \"\\n\" + lineno + \"\\n\" + colno + \"\\n\" + error)};";
            script += GenerateScript();
            // Globals.callback packs all its arguments into one array and passes it to
            // window.external.Recall as a JSON string, so page code writes
            // Globals.callback('click', id).
            script += "var Globals = {callback: function() {var a = Array.prototype.slice.call(arguments);window.external.Recall(JSON.stringify(a));}};";

            if (!string.IsNullOrEmpty(script))
            {
                var headElement = WebBrowser.Document.GetElementsByTagName("head")[0];
                var scriptEl = WebBrowser.Document.CreateElement("script");
                var element = (IHTMLScriptElement)scriptEl.DomElement;
                element.text = script;
                headElement.AppendChild(scriptEl);
            }

            // Subclass CSS is added first, then the subclass hook runs, then the base rules and
            // the inline -ms-user-select style are applied; the base stylesheet is created last.
            var css = GenerateCss();
            AddCss(css);

            OnDocumentCompleted();

            WebBrowser.Document.ContextMenuShowing += OnContextMenuShowing;
            if(!_enableDragBehaviour)
                WebBrowser.Document.Body.Drag += OnDrag;
            AddStyle(WebBrowser.Document.Body, "-ms-user-select: none;");
            AddCss("html,body {height:100%;margin:0;overflow:hidden;}");

            // Queued calls run only now, after the subclass script that defines their functions
            // has been injected.
            foreach (var call in _postponedCalls)
                WebBrowser.Document.InvokeScript(call.Item1, call.Item2);
            _postponedCalls.Clear();
        }
        
        abstract protected void OnDocumentCompleted();

        /// <summary>
        /// Each call creates a new stylesheet; when more than 30 already exist, the method throws
        /// instead. It requires a loaded document.
        /// </summary>
        protected void AddCss(string css)
        {
            if(string.IsNullOrEmpty(css))
                return;

            var document = WebBrowser.Document.DomDocument as IHTMLDocument2;

            if (document.styleSheets.length > 30)
                throw new ApplicationException("Could not inject CSS due to styleSheets.length > 31");

            var styleSheet = document.createStyleSheet("", 0);
            styleSheet.cssText = css;
        }

        /// <summary>
        /// Merges declarations into the element's inline style. For example, with a current style
        /// of a:1;b:2 and a new style of b:3;c:4, b is replaced and c is added. Property names are
        /// matched exactly as written, spaces included.
        /// </summary>
        protected void AddStyle(HtmlElement element, string style)
        {
            var currentStyles = ParseStyleString(element.Style);
            var newStyles = ParseStyleString(style);
            foreach (var newStyleKey in newStyles.Keys)
            {
                if (currentStyles.ContainsKey(newStyleKey))
                    currentStyles[newStyleKey] = newStyles[newStyleKey];
                else
                    currentStyles.Add(newStyleKey, newStyles[newStyleKey]);
            }
            element.Style = SerializeStyles(currentStyles);
        }

        protected void AddCssClass(HtmlElement element, string className)
        {
            element.SetAttribute("className", element.GetAttribute("className") + " " + className);
        }
        /// <summary>
        /// Resolves the path against the current directory and doubles each backslash, so
        /// C:\dir\file becomes C:\\dir\\file.
        /// </summary>
        protected string GetEmbeddedFilePath(string filePath)
        {
            var fullPath = System.IO.Path.GetFullPath(filePath);
            return Regex.Replace(fullPath, @"\\", @"\\");
        }

        private void OnDrag(object sender, HtmlElementEventArgs e)
        {
            e.ReturnValue = false;
        }

        private void OnContextMenuShowing(object sender, HtmlElementEventArgs e)
        {
            e.ReturnValue = false;
        }

        private Dictionary<string, string> ParseStyleString(string styles)
        {
            if (string.IsNullOrEmpty(styles))
                return new Dictionary<string, string>();

            var result = new Dictionary<string, string>();
            var rules = styles.Split(';');
            foreach (var rule in rules)
            {
                if (!string.IsNullOrEmpty(rule))
                {
                    var ruleItems = rule.Split(':');
                    // A declaration must contain exactly one colon, so a value with its own colon
                    // throws; a name repeated in one string makes Dictionary.Add throw.
                    if (ruleItems.Length != 2)
                        throw new ApplicationException(string.Format("Invalid style format {0}", rule));
                    result.Add(ruleItems[0], ruleItems[1]);
                }
            }
            return result;
        }

        private string SerializeStyles(Dictionary<string, string> rules)
        {
            var sb = new StringBuilder("");
            foreach (var style in rules.Keys)
                sb.Append(string.Format("{0}:{1};", style, rules[style]));
            return sb.ToString();
        }

        /// <summary>
        /// JavaScript months count from 0, so March is written as 2; the time of day is dropped.
        /// </summary>
        protected string SerializeDate(DateTime date)
        {
            return string.Format("new Date({0}, {1}, {2})", date.Year, date.Month - 1, date.Day);
        }
    }

    /// <summary>
    /// Exposed to page script as window.external; its public methods can be called from the page.
    /// </summary>
    public class MyScriptObject
    {
        private readonly WebControl _control;

        public MyScriptObject(WebControl control)
        {
            _control = control;
        }

        public void Test(string message)
        {
            MessageBox.Show(message, "client code");
        }

        /// <summary>
        /// Expects a JSON array whose first element is a string; for example, ["click",3] gives the
        /// event name click and one argument. Any exception is shown in a message box, and
        /// OnCallbackHandler is still called with whatever was parsed, possibly nulls.
        /// </summary>
        public void Recall(string message)
        {
            string eventName = null;
            object[] arguments = null;
            try
            {
                var args = JsonSerializer.Deserialize<JsonElement[]>(message);
                eventName = args[0].GetString();

                var newArray = new System.Collections.ArrayList();
                for(var i = 1; i < args.Length; ++i)
                    newArray.Add(args[i]);
                arguments = newArray.ToArray();
            }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, "Error");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "Unexpected exception");
            }

            _control.OnCallbackHandler(eventName, arguments);
        }
    }
}
