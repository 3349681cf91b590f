// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadAjaxManager.
// The client call $find(id).ajaxRequest(argument) arrives as a plain postback to this control and
// raises AjaxRequest with that argument; the scripts queued in ResponseScripts run when the page
// comes back.
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Telerik.Web.UI
{
	public class AjaxRequestEventArgs : EventArgs
	{
		public AjaxRequestEventArgs(string argument)
		{
			Argument = argument;
		}

		public string Argument { get; }
	}

	public delegate void RadAjaxControlAjaxRequestEventHandler(object sender, AjaxRequestEventArgs e);

	public class RadAjaxManager : Control, IPostBackEventHandler
	{
		public event RadAjaxControlAjaxRequestEventHandler AjaxRequest;

		public List<string> ResponseScripts { get; } = new List<string>();

		public void RaisePostBackEvent(string eventArgument)
		{
			AjaxRequest?.Invoke(this, new AjaxRequestEventArgs(eventArgument));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
			if (ResponseScripts.Count > 0)
				Page.ClientScript.RegisterStartupScript(typeof(RadAjaxManager), UniqueID, string.Join(";\n", ResponseScripts) + ";", true);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write(ClientScript.Object(ClientID,
				"ajaxRequest: function (argument) { __doPostBack('" + UniqueID + "', argument); }"));
		}
	}
}
