// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadEditor.
// It renders as a plain text area holding the HTML content; as the real editor does, it posts the
// content encoded (encodeURIComponent, in a hidden field the text area fills), so that request
// validation lets the HTML through, and it comes back into Content. Text is the content as plain
// text (tags dropped, entities decoded).
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadEditor : WebControl, IPostBackDataHandler
	{
		/// <summary>The HTML being edited.</summary>
		public string Content
		{
			get { return (string)ViewState["Content"] ?? ""; }
			set { ViewState["Content"] = value; }
		}

		/// <summary>The content without its markup.</summary>
		public string Text
		{
			get { return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(Content, "<br\\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "")); }
		}

		/// <summary>Style sheets for the content; the text area shows none.</summary>
		public System.Collections.Generic.List<string> CssFiles { get; } = new System.Collections.Generic.List<string>();

		public string OnClientLoad { get; set; } = "";

		public string Language { get; set; } = "";

		/// <summary>The image manager dialog's settings; the text area has no dialogs.</summary>
		public FileManagerDialogConfiguration ImageManager { get; } = new FileManagerDialogConfiguration();

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string content = postCollection[postDataKey];
			if (content == null)
				return false;
			content = System.Uri.UnescapeDataString(content);
			if (content == Content)
				return false;
			Content = content;
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);
			Page.RegisterRequiresPostBack(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_content");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, System.Uri.EscapeDataString(Content));
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute("oninput", "document.getElementById('" + ClientID + "_content').value = encodeURIComponent(this.value)");
			writer.AddAttribute(HtmlTextWriterAttribute.Rows, "15");
			writer.AddAttribute(HtmlTextWriterAttribute.Cols, "80");
			writer.RenderBeginTag(HtmlTextWriterTag.Textarea);
			writer.WriteEncodedText(Content);
			writer.RenderEndTag();
		}
	}

	public class FileManagerDialogConfiguration
	{
		/// <summary>The folders the dialog shows (virtual paths).</summary>
		public string[] ViewPaths { get; set; } = new string[1];
	}
}
