/*
 * Hosts a clickable navigation list inside a web view, with the markup, styles and script supplied
 * through overrides of the WebControl base class. Menu entries go from LoadData through Serialize
 * as a JavaScript array literal into the page's loadData function, which rebuilds the table rows
 * and keeps its own map of entries by id. The page reports clicks with Globals.callback('click',
 * id), and OnCallbackHandler parses that id, updates SelectedItem from _items and raises Click.
 * _items and the page's map are matched only by LoadData, so until it runs the page shows the
 * script's built-in list while _items is empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;

namespace WinControls.Controls.WebControls
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class NavigationMenuControl : WebControl
    {
        /// <summary>
        /// An immutable menu entry; Id is the key matched against ids coming back from the page and
        /// becomes the row's element id as "menu" + Id.
        /// </summary>
        public class MenuItem
        {
            public int Id { get; private set; }
            public string Text { get; private set; }
            public MenuItemTypes Type { get; private set; }

            public MenuItem(
                int id,
                string text,
                MenuItemTypes type)
            {
                this.Id = id;
                this.Text = text;
                this.Type = type;
            }

            /// <summary>
            /// Entries built without a type are Normal, the only type whose click moves the bold
            /// selection in the page.
            /// </summary>
            public MenuItem(
                int id, 
                string text) :
                this(id, text, MenuItemTypes.Normal) { }
        }

        /// <summary>
        /// Serialize sends these as their integer values (Normal 0, Link 1, Separator 2), and the
        /// script compares against 0, so the member order here must stay as it is.
        /// </summary>
        public enum MenuItemTypes
        {
            Normal,
            Link,
            Separator
        }

        /// <summary>
        /// Set only when an id from a click or from SetSelection matches an entry in _items, so it
        /// stays null or keeps its old value when no entry matches.
        /// </summary>
        public MenuItem SelectedItem { get; private set; } = null;

        /// <summary>
        /// Carries the clicked entry's id, as parsed from the page's callback argument.
        /// </summary>
        public class NavMenuArgs : EventArgs
        {
            public int Argument { get; private set; }
            
            public NavMenuArgs(int argument)
            {
                this.Argument = argument;
            }
        }

        /// <summary>
        /// Raised on every callback whose first argument parses as an integer, even when no entry
        /// in _items has that id.
        /// </summary>
        public event EventHandler<NavMenuArgs> Click;


        /// <summary>
        /// The initial markup holds two fixed rows and an empty-contextmenu handler; the script
        /// later clears every row in #tbl and rebuilds the table from data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadHtml("<!DOCTYPE html><meta charset='utf-8'><meta http-equiv='X-UA-Compatible' content='IE=edge' /><meta name='viewport' content='width=device-width'><body oncontextmenu='return false'><div id='container' style='position: absolute; left: 0px; top: 0px; width: 100%; height: 100%;'><table id=\"tbl\"><tr><td><a class=\"item\" href=\"#\" style =\"font -weight: bold;\">Overview</a></td></tr><tr><td><a class=\"item\" href=\"#\" style =\"font -weight: bold;\">Account balances history</a></td></tr></table></div></body>");
        }

        /// <summary>
        /// The right padding of 100px on each cell and nowrap on links keep entries on one line;
        /// hover colour is the only hover feedback.
        /// </summary>
        protected override string GenerateCss()
        {
            return "html,body {height: 100%;margin: 0;overflow: hidden;font-family: \"SF Pro Text\",\"SF Pro Icons\",\"Helvetica Neue\",\"Helvetica\",\"Arial\",sans-serif;padding-top: 5px;}table {border: none; border-collapse: collapse;}#tbl td {padding-left: 10px;padding-top: 2px; padding-right: 100px; padding-bottom: 2px;}a.item {text-decoration: none; cursor: pointer; font-size: 12px; display: block; color:#333; white-space: nowrap;}a.item:hover {color: #0088CC;}";
        }

        /// <summary>
        /// The script adds helpers (a Map and WeakMap fallback, a small DOM wrapper), then defines
        /// loadData and setSelection on window. When DOMContentLoaded fires it loads a built-in
        /// list and bolds entry "1". A row click calls w with the row's id: type 0 entries become
        /// the bold selection, and every click calls Globals.callback('click', id). setSelection
        /// un-bolds the previously selected row before bolding the new one.
        /// </summary>
        protected override string GenerateScript()
        {
            string script = "";

            // JS utility
            script += "var g,h=\"function\"==typeof Object.defineProperties?Object.defineProperty:function(a,b,c){a!=Array.prototype&&a!=Object.prototype&&(a[b]=c.value)},l=\"undefined\"!=typeof window&&window===this?this:\"undefined\"!=typeof global&&null!=global?global:this;function m(){m=function(){};l.Symbol||(l.Symbol=n)}var n=function(){var a=0;return function(b){return\"jscomp_symbol_\"+(b||\"\")+a++}}();\r\nfunction p(){m();var a=l.Symbol.iterator;a||(a=l.Symbol.iterator=l.Symbol(\"iterator\"));\"function\"!=typeof Array.prototype[a]&&h(Array.prototype,a,{configurable:!0,writable:!0,value:function(){return q(this)}});p=function(){}}function q(a){var b=0;return r(function(){return b<a.length?{done:!1,value:a[b++]}:{done:!0}})}function r(a){p();a={next:a};a[l.Symbol.iterator]=function(){return this};return a}function t(a){p();m();p();var b=a[Symbol.iterator];return b?b.call(a):q(a)}\r\nfunction u(a,b){return Object.prototype.hasOwnProperty.call(a,b)}function v(a,b){if(b){var c=l;a=a.split(\".\");for(var e=0;e<a.length-1;e++){var d=a[e];d in c||(c[d]={});c=c[d]}a=a[a.length-1];e=c[a];b=b(e);b!=e&&null!=b&&h(c,a,{configurable:!0,writable:!0,value:b})}}\r\nv(\"WeakMap\",function(a){function b(a){this.a=(k+=Math.random()+1).toString();if(a){m();p();a=t(a);for(var f;!(f=a.next()).done;)f=f.value,this.set(f[0],f[1])}}function c(a){u(a,d)||h(a,d,{value:{}})}function e(a){var f=Object[a];f&&(Object[a]=function(a){c(a);return f(a)})}if(function(){if(!a||!Object.seal)return!1;try{var b=Object.seal({}),f=Object.seal({}),c=new a([[b,2],[f,3]]);if(2!=c.get(b)||3!=c.get(f))return!1;c.delete(b);c.set(f,4);return!c.has(b)&&4==c.get(f)}catch(J){return!1}}())return a;\r\nvar d=\"$jscomp_hidden_\"+Math.random();e(\"freeze\");e(\"preventExtensions\");e(\"seal\");var k=0;b.prototype.set=function(a,b){c(a);if(!u(a,d))throw Error(\"WeakMap key fail: \"+a);a[d][this.a]=b;return this};b.prototype.get=function(a){return u(a,d)?a[d][this.a]:void 0};b.prototype.has=function(a){return u(a,d)&&u(a[d],this.a)};b.prototype.delete=function(a){return u(a,d)&&u(a[d],this.a)?delete a[d][this.a]:!1};return b});\r\nv(\"Map\",function(a){function b(){var a={};return a.c=a.next=a.head=a}function c(a,b){var c=a.a;return r(function(){if(c){for(;c.head!=a.a;)c=c.c;for(;c.next!=c.head;)return c=c.next,{done:!1,value:b(c)};c=null}return{done:!0,value:void 0}})}function e(a,c){var b=c&&typeof c;\"object\"==b||\"function\"==b?k.has(c)?b=k.get(c):(b=\"\"+ ++E,k.set(c,b)):b=\"p_\"+c;var f=a.f[b];if(f&&u(a.f,b))for(a=0;a<f.length;a++){var d=f[a];if(c!==c&&d.key!==d.key||c===d.key)return{id:b,list:f,index:a,b:d}}return{id:b,list:f,\r\nindex:-1,b:void 0}}function d(a){this.f={};this.a=b();this.size=0;if(a){a=t(a);for(var c;!(c=a.next()).done;)c=c.value,this.set(c[0],c[1])}}if(function(){if(!a||\"function\"!=typeof a||!a.prototype.entries||\"function\"!=typeof Object.seal)return!1;try{var c=Object.seal({x:4}),b=new a(t([[c,\"s\"]]));if(\"s\"!=b.get(c)||1!=b.size||b.get({x:4})||b.set({x:4},\"t\")!=b||2!=b.size)return!1;var d=b.entries(),e=d.next();if(e.done||e.value[0]!=c||\"s\"!=e.value[1])return!1;e=d.next();return e.done||4!=e.value[0].x||\r\n\"t\"!=e.value[1]||!d.next().done?!1:!0}catch(K){return!1}}())return a;m();p();var k=new WeakMap;d.prototype.set=function(a,c){a=0===a?0:a;var b=e(this,a);b.list||(b.list=this.f[b.id]=[]);b.b?b.b.value=c:(b.b={next:this.a,c:this.a.c,head:this.a,key:a,value:c},b.list.push(b.b),this.a.c.next=b.b,this.a.c=b.b,this.size++);return this};d.prototype.delete=function(a){a=e(this,a);return a.b&&a.list?(a.list.splice(a.index,1),a.list.length||delete this.f[a.id],a.b.c.next=a.b.next,a.b.next.c=a.b.c,a.b.head=\r\nnull,this.size--,!0):!1};d.prototype.clear=function(){this.f={};this.a=this.a.c=b();this.size=0};d.prototype.has=function(a){return!!e(this,a).b};d.prototype.get=function(a){return(a=e(this,a).b)&&a.value};d.prototype.entries=function(){return c(this,function(a){return[a.key,a.value]})};d.prototype.keys=function(){return c(this,function(a){return a.key})};d.prototype.values=function(){return c(this,function(a){return a.value})};d.prototype.forEach=function(a,b){for(var c=this.entries(),d;!(d=c.next()).done;)d=\r\nd.value,a.call(b,d[1],d[0],this)};d.prototype[Symbol.iterator]=d.prototype.entries;var E=0;return d});Function.h=function(a){var b=w;return function(){var c=arguments.length;if(0<c){for(var e=[],d=0;d<c;d++)e[d]=arguments[d];e[c]=a;return b.apply(this,e)}return b.call(this,a)}};Function.v=function(a,b){return function(){return b.apply(a,arguments)}};Array.add=Array.B=function(a,b){a[a.length]=b};Array.f=function(a,b){a.push.apply(a,b)};Array.o=function(a){a.length=0};\r\nArray.w=function(a){return 1===a.length?[a[0]]:Array.apply(null,a)};Array.A=function(a,b){return 0<=Array.indexOf(a,b)};Array.a=function(a){return a.shift()};Array.forEach=function(a,b,c){for(var e=0,d=a.length;e<d;e++){var k=a[e];\"undefined\"!==typeof k&&b.call(c,k,e,a)}};Array.indexOf=function(a,b,c){if(\"undefined\"===typeof b)return-1;var e=a.length;if(0!==e)for(c-=0,isNaN(c)?c=0:(isFinite(c)&&(c-=c%1),0>c&&(c=Math.max(0,e+c)));c<e;c++)if(\"undefined\"!==typeof a[c]&&a[c]===b)return c;return-1};\r\nArray.D=function(a,b,c){a.splice(b,0,c)};Array.C=function(a){return a?eval(a):[]};Array.remove=function(a,b){b=Array.indexOf(a,b);0<=b&&a.splice(b,1);return 0<=b};Array.F=function(a,b){a.splice(b,1)};Object.defineProperty(Array.prototype,\"equals\",{enumerable:!1});var x=/<([a-z][^\\/\\0>\\x20\\t\\r\\n\\f]*)/i,y={j:[1,\"<table>\",\"</table>\"],s:[2,\"<table><colgroup>\",\"</colgroup></table>\"],J:[2,\"<table><tbody>\",\"</tbody></table>\"],i:[3,\"<table><tbody><tr>\",\"</tr></tbody></table>\"],m:[0,\"\",\"\"]};\r\ny.G=y.H=y.u=y.caption=y.j;y.I=y.i;function z(a){if(\"string\"===typeof a){var b=document.createElement(\"div\"),c=(x.exec(a)||[\"\",\"\"])[1].toLowerCase();c=y[c]||[0,\"\",\"\"];b.innerHTML=c[1]+a+c[2];for(a=c[0];a--;)b=b.lastChild;a=[];c=t(b.childNodes);for(var e=c.next();!e.done;e=c.next())a.push(e.value);b.textContent=\"\";this.source=1==a.length?a[0]:a}else\"object\"===typeof a&&(this.source=a)}g=z.prototype;\r\ng.append=function(a){if(\"string\"===typeof a)return new z(this.source.appendChild((new z(document.createElement(a))).source));if(\"object\"===typeof a)return this.source.appendChild(a.source),a;throw\"Unknown argument\";};g.remove=function(){null!=this.source&&this.source.parentNode.removeChild(this.source)};g.select=function(a){return new z(this.source.querySelector(a))};function A(a,b,c){if(c)a.source.setAttribute(b,c);else return a.source.getAttribute(b);return a}\r\nfunction B(a,b,c){void 0!==c&&(a.source.style[b]=c)}g.text=function(a){if(void 0===a)return this.source.innerHTML;this.source.innerText=a;return this};g.focus=function(){this.source.focus();return this};g.width=function(a){if(void 0===a)return this.source===this.source.window?window.innerWidth:this.source===document.body?window.innerWidth:this.source.offsetWidth;B(this,\"width\",a+\"px\");return this};\r\ng.height=function(a){if(void 0===a)return this.source===this.source.window?window.innerHeight:this.source===document.body?window.innerHeight:this.source.getBoundingClientRect().height;B(this,\"height\",a+\"px\");return this};g.scrollLeft=function(a){this.source.scrollLeft=a};document.addEventListener(\"DOMContentLoaded\",C);var D=new Map,F=null;\r\nfunction C(){G([[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"1\",\"All\"],[\"2\",\"Images\"],[\"3\",\"Video\"],[\"4\",\"News\"],[\"5\",\"Short videos\"],[\"6\",\"Web\"],[\"7\",\"Books\"],[\"-1\",\"\"],[\"-1\",\"\"],[\"8\",\"Link1\",1],[\"9\",\"Link2\",1]]);H(\"1\")}function G(a){a=eval(a);D.clear();I(a)}window.loadData=G;\r\nfunction I(a){for(var b=(new z(document.body)).select(\"#tbl\"),c=[],e=t(b.source.querySelectorAll(\"tr\")),d=e.next();!d.done;d=e.next())Array.add(c,new z(d.value));c=t(c);for(e=c.next();!e.done;e=c.next())e.value.remove();a=t(a);for(c=a.next();!c.done;c=a.next())d=c.value,c=d[0],e=d[1],(d=d[2])||(d=0),D.set(c,{id:c,text:e,type:d}),A(A(b.append(\"tr\").append(\"td\").append(\"a\"),\"id\",\"menu\"+c),\"class\",\"item\").text(e).source.addEventListener(\"click\",Function.h(c))}\r\nfunction H(a){if(null!=F){var b=F;B((new z(document.body)).select(\"#menu\"+b),\"font-weight\",\"normal\")}B((new z(document.body)).select(\"#menu\"+a),\"font-weight\",\"bold\");F=a}window.setSelection=H;function w(a,b){0==D.get(b).type&&H(b);Globals.callback('click', b)}";

            return script;
        }

        /// <summary>
        /// Only arguments[0] is read, and eventName is not checked. For a click on the row with id
        /// 5 the page sends "5", which parses to 5, selects the matching entry and raises Click
        /// with Argument 5.
        /// </summary>
        public override void OnCallbackHandler(string eventName, object[] arguments)
        {
            int id;
            // Any argument whose text is not an integer ends the call with no selection change and
            // no event.
            if (!int.TryParse(arguments[0].ToString(), out id))
            {
                return;
            }

            // Takes the first entry with a matching id, so with duplicate ids later entries are
            // never selected.
            foreach (var item in _items)
            {
                if (item.Id == id)
                {
                    this.SelectedItem = item;
                    break;
                }
            }

            // Click is read twice here, so a handler removed between the test and the call can
            // leave it null.
            if (Click != null)
            {
                Click(this, new NavMenuArgs(id));
            }
        }

        protected override void OnDocumentCompleted()
        {
        }

        /// <summary>
        /// Replaces the whole menu in one step: the C# list and the page's rows both take the new
        /// data.
        /// </summary>
        public void LoadData(
            List<NavigationMenuControl.MenuItem> menuData)
        {
            // The caller's list is stored by reference, so later changes to it affect id lookups
            // but not the page until LoadData is called again; SelectedItem is not reset here.
            _items = menuData;
            // Serialize returns a JavaScript literal that the page's loadData passes through eval
            // before clearing its map and rebuilding the rows.
            InvokeScript(
                "loadData",
                new object[] { this.Serialize(menuData) });
        }

        /// <summary>
        /// Updates SelectedItem only if the id is in _items, yet always asks the page to bold
        /// "menu" + id, whatever the entry's type.
        /// </summary>
        public void SetSelection(int id)
        {
            foreach (var item in _items)
            {
                if (item.Id == id)
                {
                    this.SelectedItem = item;
                    break;
                }
            }

            // The id is sent as a string because the page keys rows and its map by the string ids
            // it got from loadData.
            InvokeScript("setSelection", new object[] { id.ToString() });
        }

        /// <summary>
        /// Starts empty so lookups before the first LoadData find nothing rather than failing on
        /// null.
        /// </summary>
        private List<NavigationMenuControl.MenuItem> _items = new List<NavigationMenuControl.MenuItem>();

        /// <summary>
        /// Builds a JavaScript array of [id,'text', type] triples. For entries (1, "All") and (8,
        /// "Link1", Link) the result is "[[1,'All', 0],[8,'Link1', 1]]"; an empty list gives "[]".
        /// </summary>
        private object Serialize(IEnumerable<NavigationMenuControl.MenuItem> menuData)
        {
            var serializationBuilder = new StringBuilder("[");
            bool first = true;

            foreach (var menuItem in menuData)
            {
                if (!first)
                {
                    serializationBuilder.Append(
                        ",");
                }
                else
                {
                    first = false;
                }

                // Escaping turns the text into a valid single-quoted JavaScript string:
                // backslashes first, so the backslashes added for quotes and line breaks are not
                // doubled again. "It's" becomes It\'s, and a null Text becomes ''.
                string text = (menuItem.Text ?? "")
                    .Replace("\\", "\\\\")
                    .Replace("'", "\\'")
                    .Replace("\r", "\\r")
                    .Replace("\n", "\\n");

                // The Id is written unquoted and read back by the page as a number, while
                // setSelection and callbacks use its string form.
                serializationBuilder.Append(
                    $"[{menuItem.Id},'{text}', {(int)menuItem.Type}]");
            }

            // Closes the outer array, so the returned string is always a complete literal, even
            // with no entries.
            serializationBuilder.Append("]");
            return serializationBuilder.ToString();
        }
    }
}
