// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadAjaxManager
// (and what it shares with RadAjaxPanel). The client call $find(id).ajaxRequest(argument) arrives
// as a plain postback to this control and raises AjaxRequest with that argument; the scripts queued
// in ResponseScripts (and Alert's messages) run when the page comes back. Every request reloads the
// whole page, so the AJAX settings (which controls a request updates) are only kept.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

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

	public class AjaxUpdatedControl
	{
		public AjaxUpdatedControl()
		{
		}

		public AjaxUpdatedControl(string controlID, string loadingPanelID)
		{
			ControlID = controlID;
			LoadingPanelID = loadingPanelID;
		}

		public string ControlID { get; set; } = "";
		public string LoadingPanelID { get; set; } = "";
	}

	public class AjaxUpdatedControlsCollection : Collection<AjaxUpdatedControl>
	{
	}

	[ParseChildren(true)]
	public class AjaxSetting
	{
		public string AjaxControlID { get; set; } = "";

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public AjaxUpdatedControlsCollection UpdatedControls { get; } = new AjaxUpdatedControlsCollection();
	}

	public class AjaxSettingsCollection : Collection<AjaxSetting>
	{
		public void AddAjaxSetting(Control ajaxifiedControl, Control updatedControl)
		{
			AddAjaxSetting(ajaxifiedControl, updatedControl, null);
		}

		public void AddAjaxSetting(Control ajaxifiedControl, Control updatedControl, RadAjaxLoadingPanel loadingPanel)
		{
			var setting = new AjaxSetting { AjaxControlID = ajaxifiedControl.ID };
			setting.UpdatedControls.Add(new AjaxUpdatedControl(updatedControl.ID, loadingPanel?.ID ?? ""));
			Add(setting);
		}
	}

	/// <summary>What RadAjaxManager and RadAjaxPanel share: the request event and the response scripts.</summary>
	public abstract class RadAjaxControl : WebControl, IPostBackEventHandler
	{
		public delegate void AjaxRequestDelegate(object sender, AjaxRequestEventArgs e);

		public event AjaxRequestDelegate AjaxRequest;

		public List<string> ResponseScripts { get; } = new List<string>();

		public string LoadingPanelID { get; set; } = "";

		/// <summary>Shows the message in the browser when the page comes back.</summary>
		public void Alert(string message)
		{
			ResponseScripts.Add("alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ")");
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			AjaxRequest?.Invoke(this, new AjaxRequestEventArgs(eventArgument));
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			ClientScript.Register(this);
			if (ResponseScripts.Count > 0)
				Page.ClientScript.RegisterStartupScript(typeof(RadAjaxControl), UniqueID, string.Join(";\n", ResponseScripts) + ";", true);
		}

		internal string ClientObject => ClientScript.Object(ClientID,
			"ajaxRequest: function (argument) { __doPostBack('" + UniqueID + "', argument); }");
	}

	public class RadAjaxManager : RadAjaxControl
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public AjaxSettingsCollection AjaxSettings { get; } = new AjaxSettingsCollection();

		public string DefaultLoadingPanelID { get; set; } = "";

		/// <summary>The page's manager, or null.</summary>
		public static RadAjaxManager GetCurrent(Page page) => Find(page);

		static RadAjaxManager Find(Control control)
		{
			foreach (Control child in control.Controls)
			{
				if (child is RadAjaxManager manager)
					return manager;
				manager = Find(child);
				if (manager != null)
					return manager;
			}
			return null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write(ClientObject);
		}
	}

	/// <summary>A user control's settings for the page's RadAjaxManager.</summary>
	public class RadAjaxManagerProxy : Control
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public AjaxSettingsCollection AjaxSettings { get; } = new AjaxSettingsCollection();
	}
}
