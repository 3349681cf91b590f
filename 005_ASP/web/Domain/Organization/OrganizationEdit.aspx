<%@ Page Language="C#" Inherits="Domain_Organization_OrganizationEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>Organization chart</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Localize ID="Localize1" runat="server" Text="Edit the chart" /></h3>
        <table>
            <tr>
                <td valign="top">
                    <asp:CheckBox ID="ViewOrderCheckBox" runat="server" AutoPostBack="true" Text="View order"
                        OnCheckedChanged="ViewOrderCheckBox_CheckedChanged" />
                    <telerik:RadTreeView ID="OrgzTree" runat="server" EnableDragAndDrop="true" OnNodeDrop="OrgzTree_NodeDrop"
                        OnClientNodeClicked="OrgzTree_NodeClicked" />
                    <div id="MenuPane">
                        <telerik:RadContextMenu ID="RootMenu" runat="server">
                            <Items>
                                <telerik:RadMenuItem Text="New team" Value="NewPart" />
                                <telerik:RadMenuItem Text="Refresh" Value="Refresh" />
                            </Items>
                        </telerik:RadContextMenu>
                        <telerik:RadContextMenu ID="PartMenu" runat="server">
                            <Items>
                                <telerik:RadMenuItem Text="New team" Value="NewPart" />
                                <telerik:RadMenuItem Text="New outside member" Value="NewExtMember" />
                                <telerik:RadMenuItem Text="Edit" Value="EditPart" />
                                <telerik:RadMenuItem Text="Delete" Value="Delete" />
                                <telerik:RadMenuItem Text="Move" Value="MovePart" />
                                <telerik:RadMenuItem Text="Refresh" Value="RefreshNode" />
                            </Items>
                        </telerik:RadContextMenu>
                        <telerik:RadContextMenu ID="MemberMenu" runat="server">
                            <Items>
                                <telerik:RadMenuItem Text="Edit" Value="EditMember" />
                                <telerik:RadMenuItem Text="Delete" Value="Delete" />
                            </Items>
                        </telerik:RadContextMenu>
                    </div>
                </td>
                <td valign="top">
                    <asp:Localize ID="Localize2" runat="server" Text="Mail accounts" /><br />
                    <asp:TextBox ID="NameFilterTextBox" runat="server" />
                    <telerik:RadButton ID="FilterButton" runat="server" Text="Search" OnClick="FilterButton_Click" /><br />
                    <asp:ListBox ID="MemberList" runat="server" SelectionMode="Multiple" Rows="15" /><br />
                    <telerik:RadButton ID="MemberAddButton" runat="server" Text="Add to the team" OnClientClick="AddMember(); return false;" />
                    <telerik:RadButton ID="MemberRefreshButton" runat="server" Text="Refresh" OnClick="MemberRefreshButton_Click" />
                </td>
            </tr>
        </table>
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <script type="text/javascript">
            // A node's value is "type|orz_id|member id": type 1 is a team, 2 a member, 3 an outside member.
            var Orgz_Node = null;
            function Orgz_Menu(id, show) { document.getElementById(id).parentNode.style.display = show ? '' : 'none'; }
            function OrgzTree_NodeClicked(sender, args) {
                Orgz_Node = args.get_node().get_value().split('|');
                var root = Orgz_Node[1] == '00000000-0000-0000-0000-000000000000';
                Orgz_Menu('<%= RootMenu.ClientID %>', root);
                Orgz_Menu('<%= PartMenu.ClientID %>', !root && Orgz_Node[0] == '1');
                Orgz_Menu('<%= MemberMenu.ClientID %>', Orgz_Node[0] != '1');
            }
            function Orgz_Ajax(arg) { $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(arg); }
            function Orgz_Open(url) { window.open(url, 'OrgzDialog', 'width=480,height=400'); }
            function AddMember() { Orgz_Ajax('AddMember'); }
            function MovePart(movOrzId, parentOrzId) { Orgz_Ajax('MovePart|' + movOrzId + '|' + parentOrzId); }
            function RefreshTree() { Orgz_Ajax('Refresh'); }
            document.getElementById('MenuPane').onclick = function (e) {
                var li = e.target; while (li && li.tagName != 'LI') li = li.parentNode;
                if (!li || !Orgz_Node) return;
                var value = li.getAttribute('data-value'), id = Orgz_Node[1];
                var q = '?orid=<%= _orId %>&domain=<%= _domainId %>&id=' + id;
                if (value == 'EditPart') Orgz_Open('OrgzPartItem.aspx' + q);
                else if (value == 'EditMember') Orgz_Open((Orgz_Node[0] == '3' ? 'OrgzExtItem.aspx' : 'OrgzItem.aspx') + q);
                else if (value == 'MovePart') Orgz_Open('OrgzPartSelect.aspx' + q);
                else if (value == 'AddSendMailReferer') Orgz_Open('AddSendMailReferer.aspx' + q);
                else if (value != 'Delete' || confirm('Delete it with everything under it?')) Orgz_Ajax(value);
            };
            Orgz_Menu('<%= RootMenu.ClientID %>', false); Orgz_Menu('<%= PartMenu.ClientID %>', false); Orgz_Menu('<%= MemberMenu.ClientID %>', false);
        </script>
    </form>
</body>
</html>
