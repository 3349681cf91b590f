// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadButton, a
// plain submit button (Text, Enabled, Click, Command with CommandName/CommandArgument).
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadButton : Button
	{
	}
}
