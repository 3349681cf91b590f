// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): the small
// client-side part its controls share. Telerik's own client library is not available; this
// gives the pages the client calls they make ($find(id) with ajaxRequest, set_contentUrl, the
// tree's node click arguments, radopen, radalert, radconfirm) and the tab strip's switching on plain postbacks and DOM.
using System.Web.UI;

namespace Telerik.Web.UI
{
	/// <summary>
	/// radopen, radalert and radconfirm are set up below only where the page has none. radopen
	/// opens a browser popup window here, unlike Telerik, where it opens a RadWindow inside the
	/// page. radalert and radconfirm show the browser's own alert and confirm dialogs rather than
	/// RadWindow dialogs. radconfirm also decides before it returns: it passes the answer to the
	/// callback at once and returns it as well.
	/// </summary>
	internal static class ClientScript
	{
		const string Shared = @"
var Telerik_Objects = window.Telerik_Objects || {};
function Telerik_find(id) { return Telerik_Objects[id] || null; }
if (!window.$find) window.$find = Telerik_find;
function Telerik_Node(li) {
	var a = li.getElementsByTagName('a')[0];
	return { get_value: function () { return li.getAttribute('data-value'); },
		get_text: function () { return a.textContent; },
		get_category: function () { return li.getAttribute('data-category'); } };
}
function Telerik_Tree(el) { while (el.className != 'RadTreeView') el = el.parentNode; return el; }
function Telerik_TreeSelect(a, handlerAttribute, args) {
	var li = a.parentNode, tree = Telerik_Tree(li);
	document.getElementById(tree.id + '_selected').value = li.getAttribute('data-path');
	var old = tree.querySelector('a.rtSelected');
	if (old) old.className = '';
	a.className = 'rtSelected';
	var handler = tree.getAttribute(handlerAttribute);
	args.get_node = function () { return Telerik_Node(li); };
	if (handler && window[handler])
		window[handler](Telerik_Objects[tree.id], args);
	return false;
}
function Telerik_TreeClick(a) { return Telerik_TreeSelect(a, 'data-onclicked', {}); }
function Telerik_TreeContext(a, e) { return Telerik_TreeSelect(a, 'data-oncontextmenu', { get_domEvent: function () { return e; } }); }
function Telerik_MenuShow(id, e) {
	var box = document.getElementById(id).parentNode;
	box.style.cssText = 'display:block; position:absolute; left:' + e.pageX + 'px; top:' + e.pageY + 'px';
	document.addEventListener('click', function hide() { box.style.display = 'none'; document.removeEventListener('click', hide); });
}
function Telerik_MenuClick(menu, e) {
	var li = e.target.closest('li'), handler = menu.getAttribute('data-onclicked');
	if (li && handler && window[handler])
		window[handler](Telerik_Objects[menu.id], { get_item: function () { return {
			get_value: function () { return li.getAttribute('data-value'); }, get_text: function () { return li.textContent; } }; } });
}
function Telerik_TreeEdit(a) {
	var tree = Telerik_Tree(a), text = prompt('', a.textContent);
	if (text != null && text != a.textContent)
		__doPostBack(tree.getAttribute('data-uniqueid'), 'Edit|' + a.parentNode.getAttribute('data-path') + '|' + text);
	return false;
}
function Telerik_TreeToggle(s) {
	var ul = s.parentNode.getElementsByTagName('ul')[0];
	if (!ul) return;
	var open = ul.style.display == 'none';
	ul.style.display = open ? '' : 'none';
	s.textContent = open ? '-' : '+';
}
if (!window.radopen) window.radopen = function (url, name) {
	var w = window.open(url || 'about:blank', name || '', 'width=640,height=480,resizable=yes,scrollbars=yes');
	return { close: function () { w.close(); }, setUrl: function (u) { w.location = u; }, show: function () { w.focus(); } };
};
if (!window.radalert) window.radalert = function (text) { alert(text); };
if (!window.radconfirm) window.radconfirm = function (text, callback) { var ok = confirm(text); if (callback) callback(ok); return ok; };
function Telerik_TabClick(a, tab, view) {
	var strip = a.parentNode, links = strip.querySelectorAll('.rtsSelected');
	document.getElementById(strip.id + '_selected').value = tab;
	for (var i = 0; i < links.length; i++) links[i].className = links[i].className.replace('rtsSelected', '');
	a.className += ' rtsSelected';
	var multiPage = document.getElementById(strip.getAttribute('data-multipage'));
	if (multiPage) {
		var views = multiPage.querySelectorAll(':scope > [data-pageview]');
		for (var i = 0; i < views.length; i++) views[i].style.display = i == view ? '' : 'none';
		document.getElementById(multiPage.id + '_selected').value = view;
	}
	return false;
}
";

		const string Style = @"<style type=""text/css"">
.RadMenu { display: inline-block; }
.RadMenu ul { list-style: none; margin: 0; padding: 0; }
.RadMenu > ul > li { display: inline-block; position: relative; padding: 2px 8px; }
.RadMenu li ul { display: none; position: absolute; left: 0; background: #fff; border: 1px solid #999; z-index: 10; white-space: nowrap; }
.RadMenu li:hover > ul { display: block; }
.RadMenu li li { padding: 2px 8px; }
.RadContextMenu { background: #fff; border: 1px solid #999; z-index: 20; }
.RadContextMenu .RadMenu > ul > li { display: block; }
.RadTreeView ul { list-style: none; margin: 0; padding-left: 16px; }
.RadTreeView > ul { padding-left: 0; }
.RadTreeView span.rtToggle { display: inline-block; width: 12px; cursor: pointer; }
.RadTreeView a { color: #000; text-decoration: none; }
.RadTreeView a.rtSelected { background: #cde; }
.RadTreeView img { vertical-align: middle; margin-right: 3px; }
.RadTabStrip { border-bottom: 1px solid #999; margin-bottom: 4px; }
.RadTabStrip > a, .RadTabStrip > span { display: inline-block; padding: 3px 10px; border: 1px solid #999; border-bottom: none; color: #000; text-decoration: none; }
.RadTabStrip > .rtsSelected { background: #cde; font-weight: bold; }
.RadTabStrip > .rtsDisabled { color: #999; }
.RadToolBar a, .RadToolBar span.rtbItem { display: inline-block; padding: 2px 8px; border: 1px solid #999; color: #000; text-decoration: none; }
.RadToolBar .rtbDisabled { color: #999; }
</style>";

		/// <summary>Registers the shared script and style once per page.</summary>
		public static void Register(Control control)
		{
			Page page = control.Page;
			page.ClientScript.RegisterClientScriptBlock(typeof(ClientScript), "Telerik", Shared, true);
			page.ClientScript.RegisterClientScriptBlock(typeof(ClientScript), "TelerikStyle", Style, false);
			// A ScriptManager's client library, loaded later, puts its own $find in place: look there second.
			page.ClientScript.RegisterStartupScript(typeof(ClientScript), "TelerikFind", "if (window.$find !== Telerik_find) (function (find) {"
				+ " window.$find = function (id) { return Telerik_Objects[id] || find.apply(this, arguments); }; })(window.$find);", true);
			page.ClientScript.GetPostBackEventReference(control, "");
		}

		/// <summary>Script that makes <c>$find(clientId)</c> return the given object literal.</summary>
		public static string Object(string clientId, string members)
		{
			return "<script type=\"text/javascript\">Telerik_Objects['" + clientId + "'] = {" + members + "};</script>";
		}
	}
}
