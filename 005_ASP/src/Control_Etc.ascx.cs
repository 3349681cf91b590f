/*
 * Exposes two day-count settings whose setters only stage a value that Page_Load copies into the
 * numeric inputs on the first request, while the getters always read the inputs. Set values before
 * Page_Load runs, or the inputs show 0.
 */
using System;
using Telerik.Web.UI;

public partial class System_Control_Etc : System.Web.UI.UserControl
{
    private int _keepLogDay;
    public int KeepLogDay
    {
        get
        {
            // Reads the control, not the staged field; an empty input leaves the nullable Value
            // without a value, so .Value throws, and the cast drops any fraction.
            return (int)KeepLogDayNumeric.Value.Value;
        }

        set
        {
            _keepLogDay = value;
        }
    }

    private int _keepRelayLogDay;
    public int KeepRelayLogDay
    {
        get
        {
            return (int)KeepRelayLogDayNumeric.Value.Value;
        }

        set
        {
            _keepRelayLogDay = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            KeepLogDayNumeric.Value = _keepLogDay;
            KeepRelayLogDayNumeric.Value = _keepRelayLogDay;
        }
    }
}
