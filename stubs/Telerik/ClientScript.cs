// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): the small
// client-side part its controls share. Telerik's own client library is not available; this
// gives the pages the client calls they make ($find(id) with ajaxRequest, set_contentUrl, and
// the tree's node click arguments) on plain postbacks and DOM.
using System.Web.UI;

namespace Telerik.Web.UI
{
	internal static class ClientScript
	{
		const string Shared = @"
var Telerik_Objects = window.Telerik_Objects || {};
if (!window.$find) window.$find = function (id) { return Telerik_Objects[id] || null; };
function Telerik_Node(li) {
	var a = li.getElementsByTagName('a')[0];
	return { get_value: function () { return li.getAttribute('data-value'); },
		get_text: function () { return a.textContent; },
		get_category: function () { return li.getAttribute('data-category'); } };
}
function Telerik_Tree(el) { while (el.className != 'RadTreeView') el = el.parentNode; return el; }
function Telerik_TreeClick(a) {
	var li = a.parentNode, tree = Telerik_Tree(li);
	document.getElementById(tree.id + '_selected').value = li.getAttribute('data-path');
	var old = tree.querySelector('a.rtSelected');
	if (old) old.className = '';
	a.className = 'rtSelected';
	var handler = tree.getAttribute('data-onclicked');
	if (handler && window[handler])
		window[handler](Telerik_Objects[tree.id], { get_node: function () { return Telerik_Node(li); } });
	return false;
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
";

		const string Style = @"<style type=""text/css"">
.RadMenu { display: inline-block; }
.RadMenu ul { list-style: none; margin: 0; padding: 0; }
.RadMenu > ul > li { display: inline-block; position: relative; padding: 2px 8px; }
.RadMenu li ul { display: none; position: absolute; left: 0; background: #fff; border: 1px solid #999; z-index: 10; white-space: nowrap; }
.RadMenu li:hover > ul { display: block; }
.RadMenu li li { padding: 2px 8px; }
.RadTreeView ul { list-style: none; margin: 0; padding-left: 16px; }
.RadTreeView > ul { padding-left: 0; }
.RadTreeView span.rtToggle { display: inline-block; width: 12px; cursor: pointer; }
.RadTreeView a { color: #000; text-decoration: none; }
.RadTreeView a.rtSelected { background: #cde; }
.RadTreeView img { vertical-align: middle; margin-right: 3px; }
</style>";

		/// <summary>Registers the shared script and style once per page.</summary>
		public static void Register(Control control)
		{
			Page page = control.Page;
			page.ClientScript.RegisterClientScriptBlock(typeof(ClientScript), "Telerik", Shared, true);
			page.ClientScript.RegisterClientScriptBlock(typeof(ClientScript), "TelerikStyle", Style, false);
			page.ClientScript.GetPostBackEventReference(control, "");
		}

		/// <summary>Script that makes <c>$find(clientId)</c> return the given object literal.</summary>
		public static string Object(string clientId, string members)
		{
			return "<script type=\"text/javascript\">Telerik_Objects['" + clientId + "'] = {" + members + "};</script>";
		}
	}
}
