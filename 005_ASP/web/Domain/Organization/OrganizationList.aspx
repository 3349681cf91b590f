<%@ Page Language="C#" Inherits="Domain_Organization_OrganizationList" %>
<%@ Register TagPrefix="mc" TagName="HelpLink" Src="~/Help/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Organization charts</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Localize ID="Localize1" runat="server" Text="Organization charts" /></h3>
        <mc:HelpLink ID="HelpLinkButtonControl1" runat="server" />
        <telerik:RadGrid ID="OrgaGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false"
            OnNeedDataSource="OrgaGrid_NeedDataSource" OnDeleteCommand="OrgaGrid_DeleteCommand">
            <MasterTableView DataKeyNames="or_id,or_name">
                <Columns>
                    <telerik:GridHyperLinkColumn UniqueName="NameColumn" HeaderText="Name" DataTextField="or_name"
                        DataNavigateUrlFields="or_id,or_owner_id" DataNavigateUrlFormatString="OrganizationConfig.aspx?id={0}&domain={1}" />
                    <telerik:GridBoundColumn UniqueName="DescColumn" HeaderText="Description" DataField="or_desc" />
                    <telerik:GridHyperLinkColumn UniqueName="EditColumn" Text="Edit the chart"
                        DataNavigateUrlFields="or_id,or_owner_id" DataNavigateUrlFormatString="OrganizationEdit.aspx?id={0}&domain={1}" />
                    <telerik:GridHyperLinkColumn UniqueName="TitleColumn" Text="Titles"
                        DataNavigateUrlFields="or_id,or_owner_id" DataNavigateUrlFormatString="OrgzTitleEdit.aspx?id={0}&domain={1}" />
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete"
                        ConfirmText="Delete it with everything under it?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <telerik:RadButton ID="NewButton" runat="server" Text="New" OnClientClick="NewOrganization(); return false;" />
        <script type="text/javascript">
            function NewOrganization() {
                location.href = 'OrganizationConfig.aspx?new=true&domain=<%= _domainId %>&page=<%= _page %>';
            }
        </script>
    </form>
</body>
</html>
