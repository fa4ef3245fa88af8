/*
 * Shows a message with a title, a scrollable description and a footer stamp inside an embedded
 * browser page. OnLoad loads a fixed page, and the injected script resizes the description area
 * with the window. The script also exposes loadData, which LoadData calls to replace the title,
 * description and footer text. WebControl queues calls made before the page is ready and runs them
 * once it completes.
 */
using System;

namespace WinControls.Controls.WebControls.Internal
{
    public class MessageBoxWebControl : WebControl
    {
        /// <summary>
        /// The stamp fills the footer element. Title and stamp are set as plain text, while the
        /// description may be rendered as HTML; see loadData in GenerateScript.
        /// </summary>
        public void LoadData(string title, string description, string stamp)
        {
            InvokeScript("loadData", new object[]{title, description, stamp});
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // LoadData later overwrites the title, description and date elements by their ids, so
            // these ids must stay in step with the script.
            var html = @"";
            html += "<!DOCTYPE html>";
            html += "<meta charset='utf-8'>";
            html += "<meta http-equiv='X-UA-Compatible' content='IE=edge' />";
            html += "<meta name='viewport' content='width=device-width'>";
            html += "<body onload='onLoad()'>";
            html += "<table id='container' style='height:100%;'>";
            html += "<tr><td style='padding-left:20px;padding-top:20px;'><span id='title' class='text-title'>Organically grow the hollistic world</span></td></tr>";
            html += "<tr style='height:100%;'><td style='padding-left: 20px; padding-top: 9px;padding-right: 20px;'>";
            html += "<div id='scrollable' style='height:100%;overflow:auto;'>";
            html += "<span id='description' class='text'>Organically grow the hollistic world view of disruptive innovations via workspace diversity and empowerment</span>";
            html += "</div>";
            html += "</td></tr>";
            html += "<tr><td style = 'padding-left: 20px; padding-top: 15px;'><span id='date' class='text-footer'>July 26, 2016, 12:34:41,351</span></td></tr>";
            html += "</table>";
            html += "</body>";

            LoadHtml(html);
        }

        protected override string GenerateCss()
        {
            var css = "";
            css += ".text-title {";
            css += "font-family: Arial,sans-serif; font-size: 20px; color:#201F1E;";
            css += "}";
            css += ".text {";
            css += "font-family: Arial,sans-serif; font-size: 14px;color:#333;display: block;";
            css += "}";
            css += ".text-footer {";
            css += "font-size: 12px;color:#828282;display: block;";
            css += "}";
            return css;
        }

        protected override string GenerateScript()
        {
            var script = "";
            script += "function onResize()";
            script += "{";
            script += "var scrollable = document.getElementById('scrollable');";
            script += "if (scrollable)";
            script += "{";
            // The description area is sized to the window height minus 87 px, e.g. 300 px for a
            // 387 px window. When the area is wider than the window less 40 px, words may break
            // anywhere.
            script += "scrollable.style.height = (window.innerHeight - 87) + 'px';";
            script += "var diff = window.innerWidth - scrollable.offsetWidth - 40;";
            script += "scrollable.style.wordBreak = ((diff < 0) ? 'break-all' : 'normal');";
            script += "}";
            script += "}";
            script += "function loadData(title, description, date)";
            script += "{";
            script += "document.querySelector('#container').querySelector('#title').innerText = title;";
            script += "var descriptionElement = document.querySelector('#container').querySelector('#description');";
            // window.toStaticHTML exists only in some browser engines. Where it does, the
            // description is inserted as HTML after that function filters it; otherwise it is
            // inserted as literal text.
            script += "if (typeof window.toStaticHTML !== 'undefined')";
            script += "descriptionElement.innerHTML = window.toStaticHTML(description);";
            script += "else";
            script += " descriptionElement.innerText = description;";
            script += "document.querySelector('#container').querySelector('#date').innerText = date;";
            script += "}";
            script += "function onLoad()";
            script += "{";
            script += "onResize();";
            script += "window.onresize = onResize;";
            script += "}";
            return script;
        }

        /// <summary>
        /// No extra setup is needed after the page completes; the base class has already injected
        /// the script and CSS.
        /// </summary>
        protected override void OnDocumentCompleted()
        {
        }

        /// <summary>
        /// The page script never calls Globals.callback, so there are no callbacks to handle.
        /// </summary>
        public override void OnCallbackHandler(string eventName, object[] arguments)
        {
        }
    }
}
