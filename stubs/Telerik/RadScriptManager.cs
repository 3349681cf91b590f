// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): RadScriptManager,
// which is System.Web's own ScriptManager.
using System.Web.UI;

namespace Telerik.Web.UI
{
	public class RadScriptManager : ScriptManager
	{
	}
}
