<%@ Page Language="C#" Inherits="Campaign_Send_CampaignList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Campaigns</title>
    <script type="text/javascript">
        // A campaign opens the page the tree opens for its type (2 relay, 3 secure mail).
        function MoveToCampaign(id) {
            var type = document.querySelector('[data-id="' + id + '"]').getAttribute('data-type');
            location.href = (type == '2' ? '../Relay/SendProperties.aspx' : type == '3' ? 'SecureMail.aspx' : 'SendProperties.aspx') + '?campaign=' + id;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="PageTitle" runat="server" Text="Campaigns" /></h3>
        <asp:Button ID="UpdateSpaceButton" runat="server" Text="Update space used" OnClick="UpdateSpaceButton_Click" />
        <telerik:RadGrid ID="SendCampaign" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
            OnNeedDataSource="SendCampaign_NeedDataSource">
            <MasterTableView DataKeyNames="c_id" NoMasterRecordsText="No campaigns">
                <Columns>
                    <telerik:GridBoundColumn DataField="c_no" HeaderText="No." />
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><span data-id='<%# Eval("c_id") %>' data-type='<%# Eval("c_type") %>'><%# GetCampaignLink(Eval("c_id").ToString(), (string)Eval("c_name")) %></span></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="c_name_desc" HeaderText="Description" />
                    <telerik:GridTemplateColumn HeaderText="Status"><ItemTemplate><%# GetCampaignStatus((int)Eval("so_status")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Space used"><ItemTemplate><%# GetCampaignSpaceUsed((long)Eval("c_space_used")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="c_createtime" HeaderText="Created" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
