/*
 * Shows stored spam-filter messages of one category to system admins and lets them delete a
 * message or retrain it as spam or as normal mail. The mode query parameter picks the category.
 * The same number is passed to the select, and retraining writes a message's new category the same
 * way. The title, the visible columns and the sort are set from the mode only on the first
 * request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using TORVINIA.MailCarrier.StgBase;
using System.Data.SqlClient;
using System.IO;
using Telerik.Web.UI;

public partial class Spamout_SpamList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// These numbers are passed as they are to the select and update calls.
    /// </summary>
    private enum SpamoutMode
    {
        Spam = 1,
        Unsure = 2,
        LearnAsSpam = 3,
        LearnAsHam = 4
    }

    private SpamoutMode _mode;
    protected int _headerGap;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A value outside 1 to 4 casts without error to an unnamed mode. The switch then sets no
        // title, and the data call receives that number.
        _mode = (SpamoutMode) WebParam.GetIntParamValue("mode", (int) SpamoutMode.Spam);
        _headerGap = (Theme == "Office2007") ? 36 : 49;
		
        if (!this.IsPostBack)
        {
			switch (_mode)
			{
				case SpamoutMode.Spam:
					TitleImage.ImageUrl = "~/Images/Spamout/spambox_16.gif";
					TitleLabel.Text = "스팸 메일";
					break;
				case SpamoutMode.Unsure:
					TitleImage.ImageUrl = "~/Images/Spamout/recvbox_16.gif";
					TitleLabel.Text = "스팸 가능 메일";
					break;
				case SpamoutMode.LearnAsSpam:
					TitleImage.ImageUrl = "~/Images/Spamout/spambox_16.gif";
					TitleLabel.Text = "스팸으로 학습된 메일";
					break;
				case SpamoutMode.LearnAsHam:
					TitleImage.ImageUrl = "~/Images/Spamout/recvbox_16.gif";
					TitleLabel.Text = "정상으로 학습된 메일";
					break;
			}

            // The spam and learned-as-spam views hide SpamMailColumn, the learned-as-ham view
            // hides HamMailColumn, and the unsure view keeps both.
            if (_mode == SpamoutMode.Spam || _mode == SpamoutMode.LearnAsSpam)
            {
                GridColumn spamMailCol = MailGrid.MasterTableView.Columns.FindByUniqueName("SpamMailColumn");
                spamMailCol.Visible = false;
            }

            if (_mode == SpamoutMode.LearnAsHam)
            {
                GridColumn hamMailCol = MailGrid.MasterTableView.Columns.FindByUniqueName("HamMailColumn");
                hamMailCol.Visible = false;
            }

            // Both learned views hide the probability and classifier columns.
            if (_mode == SpamoutMode.LearnAsSpam || _mode == SpamoutMode.LearnAsHam)
            {
                GridColumn colProb = MailGrid.MasterTableView.Columns.FindByUniqueName("mm_prob");
                GridColumn colClassifier = MailGrid.MasterTableView.Columns.FindByUniqueName("mm_classifier");
                colProb.Visible = false;
                colClassifier.Visible = false;
            }
			
            // Sorts newest first by mm_rsTime. The sort is added only on the first load, and the
            // grid keeps its sort expressions across postbacks.
            GridSortExpression expr = new GridSortExpression();
            expr.FieldName = "mm_rsTime";
            expr.SortOrder = GridSortOrder.Descending;
            MailGrid.MasterTableView.SortExpressions.AddSortExpression(expr);
        }
    }
    
    protected void MailGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // Only system admins get data. For anyone else the grid stays empty and the count label
        // keeps its markup text.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin) return;
        
        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        DataSet dataSet = Mcsp.McSpamoutMsgSelectAll(cnn, (int) _mode);
        MailGrid.DataSource = dataSet;
        // Counts all rows in the result, not just the rows on the current grid page.
        CountLabel.Text = string.Format("({0}개)", dataSet.Tables[0].Rows.Count);
    }

    protected void MailGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;
        Guid mmId = (Guid) e.Item.OwnerTableView.DataKeyValues[itemIndex]["mm_id"];
        Guid fgId = (Guid) e.Item.OwnerTableView.DataKeyValues[itemIndex]["fg_id"];

        SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            cnn.Open();
            Mcsp.McSpamoutMsgDelete(cnn, null, mmId);

            // When messages are kept as files rather than in the database, the file built from the
            // file group and message ids is removed after the row. File.Delete does nothing for a
            // missing file, and a missing directory is ignored here. Other IO errors propagate
            // after the connection is closed.
            if (GlobalConfig.FileGroup.IsStoreMsgDB == false)
            {
                string msgFilePath = GlobalConfig.FileGroup.GetMsgFilePath(fgId, mmId);
                try
                {
                    File.Delete(msgFilePath);
                }
                catch (DirectoryNotFoundException) { }
            }
        }
        finally
        {
            cnn.Close();
        }
    }

    protected void MailGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        // Retraining writes the target category with 0 as the last argument. Rebind in finally
        // refreshes the grid even if the update throws, and the row then leaves views of other
        // categories.
        if (e.CommandName == "TrainHamMail")
        {
            int itemIndex = e.Item.ItemIndex;
            Guid mmId = (Guid)e.Item.OwnerTableView.DataKeyValues[itemIndex]["mm_id"];

            SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                cnn.Open();
                Mcsp.McSpamoutMsgUpdate(cnn, null, mmId, (int) SpamoutMode.LearnAsHam, 0);
            }
            finally
            {
                cnn.Close();
                MailGrid.Rebind();
            }
        }
        else if (e.CommandName == "TrainSpamMail")
        {
            int itemIndex = e.Item.ItemIndex;
            Guid mmId = (Guid)e.Item.OwnerTableView.DataKeyValues[itemIndex]["mm_id"];

            SqlConnection cnn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                cnn.Open();
                Mcsp.McSpamoutMsgUpdate(cnn, null, mmId, (int) SpamoutMode.LearnAsSpam, 0);
            }
            finally
            {
                cnn.Close();
                MailGrid.Rebind();
            }
        }
    }
}
