/*
 * A button drawn in hosted HTML. On load it renders a single link in a sized container, and the
 * script and CSS overrides supply the link's click handler and a rounded style with hover
 * highlighting. LoadData passes the label text and size to the page's loadData function, and any
 * callback from the page raises Pressed.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace WinControls.Controls.WebControls
{
  [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
  [ComVisible(true)]
  public class HtmlButton : WebControl
  {
    public event EventHandler<EventArgs> Pressed;

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The link starts with placeholder text in a 160×40 container until LoadData replaces both.
      this.LoadHtml("<!DOCTYPE html><meta charset='utf-8'><meta http-equiv='X-UA-Compatible' content='IE=edge' /><meta name='viewport' content='width=device-width'><body><div id=\"container\" style=\"position: absolute; left: 0px; top: 0px; width: 160px; height: 40px;\"><a id='link' href=\"#\" onclick=\"onLinkClick();\">Click</a></div></body>");
    }

    protected override string GenerateScript()
    {
      // loadData sets the link text and container size; onLinkClick sends 'click' through
      // Globals.callback, which reaches OnCallbackHandler.
      return "function loadData(text, width, height) {try {document.body.querySelector('#link').innerText = text;document.body.querySelector('#container').style['width'] = width + 'px';document.body.querySelector('#container').style['height'] = height + 'px';}catch(e) {alert(e);}}function onLinkClick() {/*window.external.Test('Test');*/Globals.callback('click');/*try {alert(document.body.outerHTML)}catch(err) {alert(err);}*/}";
    }

    protected override string GenerateCss()
    {
      return "a {display: block;background-color: transparent;border-radius: 19px;color: #666;text-decoration: none;font-family: 'Open Sans',sans-serif,Tahoma;font-size: 13px;padding: 6px 4px;margin: 0px;border: 1px solid #b3b3b3;text-align: center;text-transform: none;text-shadow: none;}a:hover{border: 1px solid #666;background-color: #c00;color: #fff;}";
    }

    protected override void OnDocumentCompleted()
    {
    }

    public void LoadData(string text, int width, int height)
    {
      // The arguments go to the script in order as text, width and height; the script appends "px"
      // to the two numbers.
      this.InvokeScript("loadData", text, width, height);
    }

    public override void OnCallbackHandler(string eventName, object[] arguments)
    {
      // The event name and arguments are not checked, so every callback from the page counts as a
      // press; with no subscribers, nothing happens.
      if (this.Pressed == null)
        return;
      this.Pressed(this, EventArgs.Empty);
    }
  }
}
