// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadTimePicker.
// It renders as a plain time box (<input type="time">, HH:mm) whose value posts back into
// SelectedDate (today at that time; empty or unreadable: no time).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadTimePicker : WebControl, IPostBackDataHandler
	{
		public DateTime? SelectedDate
		{
			get { return (DateTime?)ViewState["SelectedDate"]; }
			set { ViewState["SelectedDate"] = value; }
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string text = postCollection[postDataKey];
			if (text == null || !IsEnabled)
				return false;
			DateTime parsed;
			SelectedDate = DateTime.TryParseExact(text.Trim(), new[] { "HH:mm", "H:mm", "HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out parsed)
				? DateTime.Today.Add(parsed.TimeOfDay) : (DateTime?)null;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "time");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate?.ToString("HH:mm", CultureInfo.InvariantCulture) ?? "");
			AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
		}
	}
}
