/*
 * Renders a horizontal row of clickable tabs inside the embedded browser and reports clicks back
 * to .NET. OnLoad loads an empty table. LoadData keeps the items and sends them to the page as an
 * array literal, which the page's loadData evaluates to rebuild the row. SetSelected and
 * UpdateData change SelectedItem or the stored list and forward the change to the page's
 * setSelection and setTitle. A click on a tab highlights it in the page and goes through
 * Globals.callback to OnCallbackHandler, which sets SelectedItem and raises Click with the tab id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WinControls.Controls.WebControls
{
    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class TabControl : WebControl
    {
        /// <summary>
        /// Holds whatever list was last passed to LoadData; it stays empty until then, so a click
        /// on the page's built-in tabs raises Click without a SelectedItem.
        /// </summary>
        private List<TabItem> _items = new List<TabItem>();
        /// <summary>
        /// Raised after every tab click in the page, carrying the clicked tab id even when no
        /// stored item matches it.
        /// </summary>
        public event EventHandler<NavigationMenuControl.NavMenuArgs> Click;

        /// <summary>
        /// Set by SetSelected and by clicks; it stays unchanged when the id matches no item in the
        /// stored list.
        /// </summary>
        public TabItem SelectedItem { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var html = @"";
            html += "<!DOCTYPE html>";
            html += "<meta charset='utf-8'>";
            html += "<meta http-equiv='X-UA-Compatible' content='IE=edge' />";
            html += "<meta name='viewport' content='width=device-width'>";
            // oncontextmenu returning false suppresses the context menu in the page itself, in
            // addition to the ContextMenuShowing handler that WebControl adds.
            html += "<body oncontextmenu='return false'>";
            html += "<div id='container' style='position: absolute; left: 0px; top: 0px; width: 100%; height: 100%;'>";
            // The script finds this table by the id tbl and rebuilds its rows on every loadData.
            html += "<table id=\"tbl\" class=\"tabs\"></table>";
            html += "</div>";
            html += "</body>";

            LoadHtml(html);
        }

        public void LoadData(List<TabItem> menuData)
        {
            // The list is kept by reference, so the caller's later changes to it affect lookups
            // here, and UpdateData writes into the caller's list.
            _items = menuData;
            InvokeScript("loadData", new object[] { Serialize(menuData) });
        }

        /// <summary>
        /// Example: after LoadData with ids 1, 2 and 3, SetSelected(2) sets SelectedItem to item 2,
        /// and the page highlights the cell with id menu2 and clears the previous highlight.
        /// </summary>
        public void SetSelected(int tabId)
        {
            foreach (var item in _items)
            {
                if (item.Id == tabId)
                {
                    SelectedItem = item;
                    break;
                }
            }

            InvokeScript("setSelection", new object[] { tabId.ToString() });
        }

        /// <summary>
        /// Replaces the stored item whose id equals tab.Id and renames that tab's link in the page;
        /// the order of the tabs is kept.
        /// </summary>
        public void UpdateData(TabItem tab)
        {
            var index = 0;
            for (index = 0; index < _items.Count; index++)
                if (_items[index].Id == tab.Id)
                    break;

            _items[index] = tab;
            InvokeScript("setTitle", new object[] { tab.Id.ToString(), tab.Text });
        }

        /// <summary>
        /// Selected tabs get the accent color through the selected class; the page script also sets
        /// an inline bottom border on the selected cell.
        /// </summary>
        protected override string GenerateCss()
        {
            var css = @"";
            css += "html,body {";
            css += "height: 100%;";
            css += "margin: 0;";
            css += "overflow: hidden;";
            css += "font-family: \"SF Pro Text\",\"SF Pro Icons\",\"Helvetica Neue\",\"Helvetica\",\"Arial\",\"sans-serif\";";
            css += "padding-top: 5px;";
            css += "}";
            css += "table {";
            css += "border: none; border-collapse: collapse;";
            css += "}";
            css += ".tabs td {";
            css += "padding: 5px 10px; border-bottom: 1px solid #ccc;";
            css += "}";
            css += "a.item {";
            css += "text-decoration: none;";
            css += "cursor: pointer;";
            css += "font-size: 12px;";
            css += "display: block;";
            css += "color:#333;";
            css += "white-space: nowrap;";
            css += "}";
            css += "a.item:hover {";
            css += "color: #0088CC;";
            css += "}";
            css += ".selected a {";
            css += "color: #0088CC;";
            css += "}";
            css += ".selected td {";
            css += "border-bottom: 1px solid #3BDDF4;";
            css += "}";
            return css;
        }

        protected override string GenerateScript()
        {
            var script = "";
            // These first lines define iteration and WeakMap fallbacks, plus array helpers, that
            // the rest of the script uses to walk node lists and item arrays.
            script += "var f,g=\"function\"==typeof Object.defineProperties?Object.defineProperty:function(a,b,c){a!=Array.prototype&&a!=Object.prototype&&(a[b]=c.value)},h=\"undefined\"!=typeof window&&window===this?this:\"undefined\"!=typeof global&&null!=global?global:this;function k(){k=function(){};h.Symbol||(h.Symbol=l)}var l=function(){var a=0;return function(b){return\"jscomp_symbol_\"+(b||\"\")+a++}}();\r\n";
            script += "function m(){k();var a=h.Symbol.iterator;a||(a=h.Symbol.iterator=h.Symbol(\"iterator\"));\"function\"!=typeof Array.prototype[a]&&g(Array.prototype,a,{configurable:!0,writable:!0,value:function(){return n(this)}});m=function(){}}function n(a){var b=0;return p(function(){return b<a.length?{done:!1,value:a[b++]}:{done:!0}})}function p(a){m();a={next:a};a[h.Symbol.iterator]=function(){return this};return a}function q(a){m();k();m();var b=a[Symbol.iterator];return b?b.call(a):n(a)}\r\n";
            script += "function t(a,b){return Object.prototype.hasOwnProperty.call(a,b)}function u(a){if(a){for(var b=h,c=[\"WeakMap\"],d=0;d<c.length-1;d++){var e=c[d];e in b||(b[e]={});b=b[e]}c=c[c.length-1];d=b[c];a=a(d);a!=d&&null!=a&&g(b,c,{configurable:!0,writable:!0,value:a})}}\r\n";
            script += "u(function(a){function b(a){this.a=(r+=Math.random()+1).toString();if(a){k();m();a=q(a);for(var b;!(b=a.next()).done;)b=b.value,this.set(b[0],b[1])}}function c(a){t(a,e)||g(a,e,{value:{}})}function d(a){var b=Object[a];b&&(Object[a]=function(a){c(a);return b(a)})}if(function(){if(!a||!Object.seal)return!1;try{var b=Object.seal({}),c=Object.seal({}),d=new a([[b,2],[c,3]]);if(2!=d.get(b)||3!=d.get(c))return!1;d.delete(b);d.set(c,4);return!d.has(b)&&4==d.get(c)}catch(J){return!1}}())return a;var e=\"$jscomp_hidden_\"+\r\n";
            script += "Math.random();d(\"freeze\");d(\"preventExtensions\");d(\"seal\");var r=0;b.prototype.set=function(a,b){c(a);if(!t(a,e))throw Error(\"WeakMap key fail: \"+a);a[e][this.a]=b;return this};b.prototype.get=function(a){return t(a,e)?a[e][this.a]:void 0};b.prototype.has=function(a){return t(a,e)&&t(a[e],this.a)};b.prototype.delete=function(a){return t(a,e)&&t(a[e],this.a)?delete a[e][this.a]:!1};return b});\r\n";
            script += "Function.b=function(a){var b=v;return function(){var c=arguments.length;if(0<c){for(var d=[],e=0;e<c;e++)d[e]=arguments[e];d[c]=a;return b.apply(this,d)}return b.call(this,a)}};Function.o=function(a,b){return function(){return b.apply(a,arguments)}};Array.add=Array.v=function(a,b){a[a.length]=b};Array.i=function(a,b){a.push.apply(a,b)};Array.j=function(a){a.length=0};Array.s=function(a){return 1===a.length?[a[0]]:Array.apply(null,a)};Array.u=function(a,b){return 0<=Array.indexOf(a,b)};Array.a=function(a){return a.shift()};\r\n";
            script += "Array.forEach=function(a,b,c){for(var d=0,e=a.length;d<e;d++){var r=a[d];\"undefined\"!==typeof r&&b.call(c,r,d,a)}};Array.indexOf=function(a,b,c){if(\"undefined\"===typeof b)return-1;var d=a.length;if(0!==d)for(c-=0,isNaN(c)?c=0:(isFinite(c)&&(c-=c%1),0>c&&(c=Math.max(0,d+c)));c<d;c++)if(\"undefined\"!==typeof a[c]&&a[c]===b)return c;return-1};Array.A=function(a,b,c){a.splice(b,0,c)};Array.w=function(a){return a?eval(a):[]};\r\n";
            script += "Array.remove=function(a,b){b=Array.indexOf(a,b);0<=b&&a.splice(b,1);return 0<=b};Array.B=function(a,b){a.splice(b,1)};Object.defineProperty(Array.prototype,\"equals\",{enumerable:!1});function w(){return new x(document.body)}var y=/<([a-z][^\\/\\0>\\x20\\t\\r\\n\\f]*)/i,z={f:[1,\"<table>\",\"</table>\"],l:[2,\"<table><colgroup>\",\"</colgroup></table>\"],G:[2,\"<table><tbody>\",\"</tbody></table>\"],c:[3,\"<table><tbody><tr>\",\"</tr></tbody></table>\"],h:[0,\"\",\"\"]};z.C=z.D=z.m=z.caption=z.f;z.F=z.c;\r\n";
            // x wraps a DOM node or parses an HTML string into nodes. Its methods append children,
            // query, remove, and get or set text, width and height.
            script += "function x(a){if(\"string\"===typeof a){var b=document.createElement(\"div\"),c=(y.exec(a)||[\"\",\"\"])[1].toLowerCase();c=z[c]||[0,\"\",\"\"];b.innerHTML=c[1]+a+c[2];for(a=c[0];a--;)b=b.lastChild;a=[];c=q(b.childNodes);for(var d=c.next();!d.done;d=c.next())a.push(d.value);b.textContent=\"\";this.source=1==a.length?a[0]:a}else\"object\"===typeof a&&(this.source=a)}f=x.prototype;\r\n";
            script += "f.append=function(a){if(\"string\"===typeof a)return new x(this.source.appendChild((new x(document.createElement(a))).source));if(\"object\"===typeof a)return this.source.appendChild(a.source),a;throw\"Unknown argument\";};f.remove=function(){null!=this.source&&this.source.parentNode.removeChild(this.source)};f.select=function(a){return new x(this.source.querySelector(a))};function A(a,b,c){if(c)a.source.setAttribute(b,c);else return a.source.getAttribute(b);return a}\r\n";
            script += "function B(a,b,c){if(void 0===c)return a.source.style[b];a.source.style[b]=c;return a}f.text=function(a){if(void 0===a)return this.source.innerHTML;this.source.innerText=a;return this};function C(a,b,c){a.source.addEventListener(b,c)}f.focus=function(){this.source.focus();return this};f.width=function(a){if(void 0===a)return this.source===this.source.window?window.innerWidth:this.source===document.body?window.innerWidth:this.source.offsetWidth;B(this,\"width\",a+\"px\");return this};\r\n";
            script += "f.height=function(a){if(void 0===a)return this.source===this.source.window?window.innerHeight:this.source===document.body?window.innerHeight:this.source.getBoundingClientRect().height;B(this,\"height\",a+\"px\");return this};f.scrollLeft=function(a){this.source.scrollLeft=a};\r\n";
            // D turns off text selection on an element. On DOMContentLoaded, the page fills the
            // table with a fixed list and selects id 1, which is what shows before LoadData runs.
            script += "function D(a){C(B(B(B(B(B(B(B(A(a,\"unselectable\",\"on\"),\"-moz-user-select\",\"-moz-none\"),\"-moz-user-select\",\"none\"),\"-o-user-select\",\"none\"),\"-khtml-user-select\",\"none\"),\"-webkit-user-select\",\"none\"),\"-ms-user-select\",\"none\"),\"user-select\",\"none\"),\"selectstart\",function(){return!1})}document.addEventListener(\"DOMContentLoaded\",E);var F=null;function E(){G([[\"1\",\"All\"],[\"2\",\"Images\"],[\"3\",\"Video\"],[\"4\",\"News\"],[\"5\",\"Short videos\"],[\"6\",\"Web\"],[\"7\",\"Books\"]]);H(\"1\")}\r\n";
            script += "function I(a){var b=w().select(\"#tbl\");D(b);for(var c=[],d=q(b.source.querySelectorAll(\"tr\")),e=d.next();!e.done;e=d.next())Array.add(c,new x(e.value));c=q(c);for(d=c.next();!d.done;d=c.next())d.value.remove();b=b.append(\"tr\");a=q(a);for(c=a.next();!c.done;c=a.next())d=c.value,c=d[0],d=d[1],C(A(A(b.append(\"td\"),\"id\",\"menu\"+c).append(\"a\"),\"class\",\"item\").text(d),\"click\",Function.b(c));A(b.append(\"td\"),\"style\",\"width:100%;\")}\r\n";
            // H moves the selected class and the inline bottom border from the previously selected
            // cell, remembered in F, to the new one. v selects the clicked tab and reports it with
            // Globals.callback('click', id). loadData evaluates its string argument as a script
            // expression to get the array.
            script += "function H(a){if(null!=F){var b=F;b=w().select(\"#menu\"+b);b.source.classList.remove(\"selected\");B(b,\"border-bottom\",\"\")}b=w().select(\"#menu\"+a);b.source.classList.add(\"selected\");B(b,\"border-bottom\",\"1px solid #29B9ED\");F=a}window.setSelection=H;window.setTitle=function(a,b){w().select(\"#menu\"+a).select(\".item\").text(b)};function v(a,b){H(b);Globals.callback('click', b)}function G(a){a=eval(a);I(a)}window.loadData=G;";
            return script;
        }

        /// <summary>
        /// Any callback whose first argument parses as an integer is treated as a click; the event
        /// name is not checked. The argument arrives as a JsonElement, and ToString gives 3 both
        /// for the number 3 and for the string "3" sent by the page's fixed list.
        /// </summary>
        public override void OnCallbackHandler(string eventName, object[] arguments)
        {
            if (!int.TryParse(arguments[0].ToString(), out int tabId))
                return;

            foreach (var item in _items)
            {
                if (item.Id == tabId)
                {
                    SelectedItem = item;
                    break;
                }
            }
           
            Click?.Invoke(this, new NavigationMenuControl.NavMenuArgs(tabId));
        }

        /// <summary>
        /// No extra page setup is needed beyond what the base class injects.
        /// </summary>
        protected override void OnDocumentCompleted()
        {

        }

        /// <summary>
        /// Builds a script array literal. For example, ids 1 and 2 with the texts All and It's give
        /// [[1,'All'],[2,'It\'s']]; an empty list gives [], which leaves only the filler cell.
        /// </summary>
        private Object Serialize(IEnumerable<TabItem> menuData)
        {
            var builder = new StringBuilder("[");
            var index = 0;
            foreach(var tab in menuData)
            {
                // index only marks the first item, so commas go between elements and not before
                // the first.
                if (index != 0)
                    builder.Append(",");
                else
                    index = 1;

                // Backslashes are escaped before quotes so the backslashes added for the quotes
                // are not doubled, and line breaks so they don't end the literal; a null text
                // becomes ''.
                var text = (tab.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                builder.Append(string.Format("[{0},'{1}']", tab.Id, text));
            }
            builder.Append("]");

            return builder.ToString();
        }

        /// <summary>
        /// Immutable pair of id and caption; the id becomes part of the cell's element id in the
        /// page.
        /// </summary>
        public class TabItem
        {
            public int Id { get; private set; }
            public string Text { get; private set; }

            public TabItem(int id, string text)
            {
                this.Id = id;
                this.Text = text;
            }
        }
    }
}
