/*
 * A user control that shows a title, a description, an apply checkbox and an editable word list.
 * The list is seeded once from semicolon-separated text on the first request, and the Apply and
 * Words getters read the current state back from the live controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Filter : System.Web.UI.UserControl
{
	private string _title = "";
	private string _description = "";
	private bool _apply = false;
	private string _words = "";

	public string Title
	{
		get { return _title; }
		set { _title = value; }
	}
	public string Description
	{
		get { return _description; }
		set { _description = value; }
	}
	public bool Apply
	{
		get 
		{ 
			_apply = ApplyCheckBox.Checked;
			return _apply;
		}
		set { _apply = value; }
	}
	public string Words
	{
		get
		{ 
			// The list is rebuilt from the list box on each read, so a value set through the
			// setter only matters before the first Page_Load. Each word gets a trailing ';', so
			// items a and b give "a;b;".
			_words = "";
			foreach (ListItem li in WordListBox.Items)
				_words += (li.Text + ";");
			return _words;
		}
		set { _words = value;}
	}

	#region Page Load
	protected void Page_Load(object sender, System.EventArgs e)
	{
		if (!this.IsPostBack)
		{
			TitleLabel.Text = _title;
			DescLabel.Text = _description;
			ApplyCheckBox.Checked = _apply;
			string[] words = _words.Split(new char[]{';'});
			// Empty pieces, from the trailing ';' or from doubled separators, are skipped.
			foreach (string word in words)
				if (word != "")
					WordListBox.Items.Add(new ListItem(word));
		}
	}
	#endregion
	
	#region ControlEvents
	protected void AddButton_Click(object sender, System.EventArgs e)
	{
		// Blank text and exact duplicates are ignored, and in that case the text box keeps what
		// was typed.
		if (WordTextBox.Text != "" && WordListBox.Items.FindByText(WordTextBox.Text) == null)
		{
			WordListBox.Items.Add(new ListItem(WordTextBox.Text));
			WordTextBox.Text = "";
		}
	}

	protected void RemoveButton_Click(object sender, System.EventArgs e)
	{
		if (WordListBox.SelectedIndex != -1)
			WordListBox.Items.RemoveAt(WordListBox.SelectedIndex);
	}
	#endregion
}
