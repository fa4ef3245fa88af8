/*
 * Shows an external site in the embedded browser instead of generated HTML. It adds no CSS or page
 * script of its own, only what WebControl injects.
 */
using System;

namespace WinControls.Controls.WebControls
{
    public class WebBrowserControl : WebControl
    {
        public void LoadSite(string url)
        {
            // url must be absolute; a relative string makes the Uri constructor throw
            // UriFormatException.
            WebBrowser.Url = new Uri(url, UriKind.Absolute);
        }

        public override void OnCallbackHandler(string eventName, object[] arguments)
        {
        }

        protected override string GenerateCss()
        {
            return "";
        }

        protected override string GenerateScript()
        {
            return "";
        }

        protected override void OnDocumentCompleted()
        {
        }
    }
}
