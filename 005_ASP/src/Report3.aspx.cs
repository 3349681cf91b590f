/*
 * Reports authentication outcomes for a chosen date range as a pie chart and a grid. The page sets
 * the thread culture from the current user's UI language, loads four localized outcome names on
 * every request, and defaults the range to the last seven days on first load. The Apply button
 * redraws the chart and rebinds the grid, and each queries the report store separately.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.Charting;
using Telerik.Charting.Styles;
using TORVINIA.MailCarrier.StgBase;
using System.Drawing;

public partial class MailServer_Report_SmtprReport3 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Localized outcome names, indexed by the sl_auth value the report rows carry.
    /// </summary>
    private string[] _authName = new string[4];

    #region Methods
    /// <summary>
    /// CurrentCulture drives date and percent formatting, and CurrentUICulture picks which local
    /// resources are used.
    /// </summary>
    protected override void InitializeCulture()
    {
        string culture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(culture);
        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(culture);
        base.InitializeCulture();
    }
    #endregion

    #region Event Handlers
    protected void Page_Load(object sender, EventArgs e)
    {
        // Refilled on every request, including postbacks, so both DrawChart1 and GetAuthResult can
        // read it.
        _authName[0] = GetLocalResourceObject("AuthName1").ToString();
        _authName[1] = GetLocalResourceObject("AuthName2").ToString();
        _authName[2] = GetLocalResourceObject("AuthName3").ToString();
        _authName[3] = GetLocalResourceObject("AuthName4").ToString();
        if (!IsPostBack)
        {
            // Only the first load sets defaults, so a postback keeps the range the user picked.
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7.0);
            EndDatePicker.SelectedDate = DateTime.Today;
            DrawChart1();
        }
    }
    #endregion

    #region Event Handlers(Button)
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        DrawChart1();
        Grid1.Rebind();
    }
    #endregion

    #region Event Handlers(Grid)
    protected void Grid1_NeedDataSource(
        object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        // If a picker is empty, the current time is used for that end of the range.
        DateTime dtBegin = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime dtEnd = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // One day is added so the end date counts as a whole day, for example an end of the 10th
        // queries up to the start of the 11th.
        DataSet ds = McspReport.McSmtprLogSelectAuthSum2(conn, dtBegin, dtEnd.AddDays(1.0));
        Grid1.DataSource = ds;
    }
    #endregion

    #region Methods
    private void DrawChart1()
    {
        DateTime dtBegin = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime dtEnd = EndDatePicker.SelectedDate ?? DateTime.Now;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = McspReport.McSmtprLogSelectAuthSum(conn, dtBegin, dtEnd.AddDays(1.0));

        // Each row gives one outcome's count, and that count goes into the slot named by its
        // sl_auth value.
        int sum = 0;
        int[] authCount = new int[4] { 0, 0, 0, 0 };
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            int auth = (int)row["sl_auth"];
            authCount[auth] = (int)row["authcount"];
            // The total includes slot 0, even though the slices below leave it out.
            sum = sum + authCount[auth];
        }

        Chart1.Clear();
        Chart1.Series.Clear();
        ChartSeries series1 = Chart1.CreateSeries("s1", Color.Blue, Color.BlueViolet, ChartSeriesType.Pie);
        series1.Appearance.FillStyle.MainColor = Color.Blue;
        series1.Appearance.FillStyle.SecondColor = Color.Red;
        series1.Appearance.LegendDisplayMode = ChartSeriesLegendDisplayMode.ItemLabels;
        Chart1.IntelligentLabelsEnabled = true;
        series1.Appearance.Shadow.Blur = 10.0f;
        series1.Appearance.Shadow.Distance = 3.0f;

        Color[] mainColor = new Color[] {
            Color.Black, Color.Blue, Color.Red, Color.DeepPink,
            Color.DarkOrchid, Color.Gold, Color.DeepPink, Color.Brown};
        Color[] secondColor = new Color[] {
            Color.Black, Color.LightBlue, Color.Tomato, Color.LightPink,
            Color.Violet, Color.LemonChiffon, Color.LightPink, Color.IndianRed};

        // Slot 0 is not drawn, so the pie has three slices and each colour array is read at
        // indexes 1 to 3.
        for (int i = 1; i < 4; i++)
        {
            // The percentage is taken over the full sum. For counts 2, 3, 5, 0 in slots 0 to 3 the
            // sum is 10, so slot 1 reads "3 (30.00 %)". With no rows the sum is 0 and every share
            // shows 0.
            string name = string.Format("{0}: {1} ({2:p})",
                _authName[i], authCount[i], sum > 0 ? (double)authCount[i] / sum : 0.0);
            // add an item
            ChartSeriesItem item = new ChartSeriesItem(authCount[i], name);
            item.Name = _authName[i];

            item.Appearance.FillStyle.MainColor = mainColor[i];
            item.Appearance.FillStyle.SecondColor = secondColor[i];
            item.Appearance.FillStyle.FillSettings.GradientMode = GradientFillStyle.Horizontal;

            series1.Items.Add(item);
        }
    }

    /// <summary>
    /// Maps an outcome code to its localized name, for use from the page markup.
    /// </summary>
    protected string GetAuthResult(int auth)
    {
        return _authName[auth];
    }
    #endregion
}
