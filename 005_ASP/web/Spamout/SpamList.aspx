<%@ Page Language="C#" Inherits="Spamout_SpamList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Spam-out mail</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Image ID="TitleImage" runat="server" /> <asp:Label ID="TitleLabel" runat="server" /> <asp:Label ID="CountLabel" runat="server" /></h3>
        <telerik:RadGrid ID="MailGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" AllowSorting="true"
            OnNeedDataSource="MailGrid_NeedDataSource" OnDeleteCommand="MailGrid_DeleteCommand" OnItemCommand="MailGrid_ItemCommand">
            <MasterTableView DataKeyNames="mm_id,fg_id">
                <Columns>
                    <telerik:GridBoundColumn DataField="mm_rsTime" HeaderText="Received" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="mm_fromAddr" HeaderText="From" />
                    <telerik:GridBoundColumn DataField="mm_toAddr" HeaderText="To" />
                    <telerik:GridHyperLinkColumn DataTextField="mm_subject" HeaderText="Subject" DataNavigateUrlFields="fg_id,mm_id" DataNavigateUrlFormatString="MailView.aspx?fgId={0}&amp;msgId={1}" Target="_blank" />
                    <telerik:GridBoundColumn DataField="mm_size" HeaderText="Size" />
                    <telerik:GridBoundColumn DataField="mm_prob" HeaderText="Probability" UniqueName="mm_prob" />
                    <telerik:GridBoundColumn DataField="mm_classifier" HeaderText="Classifier" UniqueName="mm_classifier" />
                    <telerik:GridButtonColumn CommandName="TrainSpamMail" Text="Learn as spam" UniqueName="SpamMailColumn" />
                    <telerik:GridButtonColumn CommandName="TrainHamMail" Text="Learn as ham" UniqueName="HamMailColumn" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" ConfirmText="Delete this mail?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
