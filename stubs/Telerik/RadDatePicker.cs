// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadDatePicker.
// It renders as a plain date box (<input type="date">, yyyy-MM-dd) whose value posts back into
// SelectedDate (empty or unreadable: no date); MinDate/MaxDate bound what it takes.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadDatePicker : WebControl, IPostBackDataHandler
	{
		static readonly string[] Formats = { "yyyy-MM-dd", "yyyy/MM/dd", "yyyyMMdd" };

		public DateTime? SelectedDate
		{
			get { return (DateTime?)ViewState["SelectedDate"]; }
			set { ViewState["SelectedDate"] = value; }
		}

		public DateTime MinDate { get; set; } = new DateTime(1980, 1, 1);
		public DateTime MaxDate { get; set; } = new DateTime(2099, 12, 31);

		const string Format = "yyyy-MM-dd";

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string text = postCollection[postDataKey];
			if (text == null || !IsEnabled)
				return false;
			DateTime? date = null;
			if (DateTime.TryParseExact(text.Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime parsed)
				&& parsed >= MinDate && parsed <= MaxDate)
				date = parsed;
			SelectedDate = date;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "date");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate?.ToString(Format, CultureInfo.InvariantCulture) ?? "");
			writer.AddAttribute("min", MinDate.ToString(Format, CultureInfo.InvariantCulture));
			writer.AddAttribute("max", MaxDate.ToString(Format, CultureInfo.InvariantCulture));
			AddAttributesToRender(writer);
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
		}
	}
}
