/*
 * Title bar user control that shows a caption and, when LogoURL is not empty, a logo image.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Control_TitleControl : System.Web.UI.UserControl
{
	private string _logoURL = "";
	private string _text = "";

	public string LogoURL
	{
		get { return _logoURL; }
		set { _logoURL = value; }
	}

	public string Text
	{
		get { return _text; }
		set { _text = value; }
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		// The properties are applied to the controls only on the first request, not on postbacks.
		if (!this.IsPostBack)
		{
			if (_logoURL != "")
			{
				TitleImage.ImageUrl = _logoURL;
				TitleImage.Visible = true;
			}

			TitleLabel.Text = _text;
		}
	}
}
