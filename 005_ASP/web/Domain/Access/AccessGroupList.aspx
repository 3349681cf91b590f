<%@ Page Language="C#" Inherits="Domain_Access_AccessGroupList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Access groups</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Access groups</h3>
        <a href="AccessGroupConfig.aspx?new=true&amp;domain=<%= _domainId %>">New access group</a>
        <telerik:RadGrid ID="AgGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="AgGrid_NeedDataSource"
            OnDeleteCommand="AgGrid_DeleteCommand" OnItemDataBound="AgGrid_ItemDataBound">
            <MasterTableView DataKeyNames="ag_id,ag_name">
                <Columns>
                    <telerik:GridHyperLinkColumn HeaderText="Name" DataTextField="ag_name" DataNavigateUrlFields="dm_id,ag_id"
                        DataNavigateUrlFormatString="AccessGroupConfig.aspx?domain={0}&amp;group={1}" />
                    <telerik:GridBoundColumn HeaderText="Description" DataField="ag_desc" />
                    <telerik:GridBoundColumn DataField="ag_type" UniqueName="ag_type" Display="false" />
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" ButtonType="ImageButton" CommandName="Delete"
                        ImageUrl="~/Images/Delete.gif" Text="Delete" ConfirmText="Delete this access group?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
