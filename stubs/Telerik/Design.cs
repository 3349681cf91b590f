// Stand-in for the commercial Telerik UI for ASP.NET AJAX library (Telerik.Web.UI): the namespace
// Telerik.Web.Design, which some pages import and use nothing from. It holds Telerik's design-time
// classes, which have no part at run time; one internal type gives the namespace to the compiler.
namespace Telerik.Web.Design
{
	internal static class DesignTime
	{
	}
}
