<%@ Page Language="C#" Inherits="Template_TemplateEdit" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <title>Template</title>
</head>
<body>
    <form id="form1" runat="server">
        <p style="display: <%= _cssNotice %>">Only its owner changes this template.</p>
        Name <asp:TextBox ID="TemplateNameTextBox" runat="server" MaxLength="120" /><br />
        <asp:DropDownList ID="PublicDropDownList" runat="server">
            <asp:ListItem Value="1" Text="Public" />
            <asp:ListItem Value="0" Text="Private" Selected="True" />
        </asp:DropDownList><br />
        <asp:TextBox ID="TemplateContentTextBox" runat="server" TextMode="MultiLine" Rows="20" Columns="100" /><br />
        <asp:Button ID="ApplyButton" runat="server" Text="Save" OnClick="ApplyButton_Click" />
        <a href="Default.aspx">Back to the list</a>
    </form>
</body>
</html>
