<%@ Control Language="C#" Inherits="Domain_Filter" %>
<fieldset>
    <legend><asp:Label ID="TitleLabel" runat="server" /></legend>
    <asp:Label ID="DescLabel" runat="server" /><br />
    <asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Apply" /><br />
    <asp:TextBox ID="WordTextBox" runat="server" />
    <asp:Button ID="AddButton" runat="server" Text="Add" CausesValidation="false" OnClick="AddButton_Click" />
    <asp:Button ID="RemoveButton" runat="server" Text="Remove" CausesValidation="false" OnClick="RemoveButton_Click" /><br />
    <asp:ListBox ID="WordListBox" runat="server" Rows="6" Width="300px" />
</fieldset>
