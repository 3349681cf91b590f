<%@ Page Language="C#" Inherits="AddrBook_ImportContacts2" %>
<!DOCTYPE html>
<html>
<head>
    <title>Import contacts</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadToolBar ID="DomainConnToolBar" runat="server" OnButtonClick="DomainConnToolBar_ButtonClick">
            <Items><telerik:RadToolBarButton Text="Import" Value="Save" /></Items>
        </telerik:RadToolBar>
        <p>A CSV file whose first line names the columns: name, email, subscribe, usrcol01 … usrcol05.</p>
        <asp:FileUpload ID="FileUpload" runat="server" /><br />
        Addresses already in the book:<br />
        <asp:RadioButton ID="DupProc1" runat="server" GroupName="Dup" Text="Skip" Checked="true" /><br />
        <asp:RadioButton ID="DupProc2" runat="server" GroupName="Dup" Text="Update" /><br />
        <asp:RadioButton ID="DupProc3" runat="server" GroupName="Dup" Text="Add again" /><br />
        <asp:RadioButton ID="DupProc4" runat="server" GroupName="Dup" Text="Delete the contacts listed" /><br />
        <telerik:RadProgressArea ID="UploadProgressArea" runat="server" />
        <asp:Panel ID="ResultPanel" runat="server" Visible="false">
            <asp:Label ID="ResultLabel1" runat="server" /><br /><asp:Label ID="ResultLabel2" runat="server" /><br /><asp:Label ID="ResultLabel3" runat="server" /><br />
            <input type="button" value="Close" onclick="if (window.opener && window.opener.Refresh) window.opener.Refresh('RebindContact'); window.close();" />
        </asp:Panel>
    </form>
</body>
</html>
