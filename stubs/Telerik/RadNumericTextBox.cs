// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadNumericTextBox
// and RadTextBox, plain text boxes; the numeric one reads its posted text as a number in Value
// (empty or not a number within MinValue..MaxValue: no value).
using System.Globalization;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadTextBox : TextBox
	{
	}

	public class RadNumericTextBox : TextBox
	{
		public double MinValue { get; set; } = double.MinValue;
		public double MaxValue { get; set; } = double.MaxValue;

		public double? Value
		{
			get
			{
				if (!double.TryParse(Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
					|| value < MinValue || value > MaxValue)
					return null;
				return value;
			}
			set { Text = value?.ToString(CultureInfo.InvariantCulture) ?? ""; }
		}
	}
}
