<%@ Page Language="C#" Inherits="Domain_User_UserInfo" %>
<!DOCTYPE html>
<html>
<head>
    <title>User information</title>
    <script type="text/javascript">
        // Opened from another screen (list=false): tell it and close.
        function UserInfoUpdated() { if (window.opener) window.opener.location.reload(); window.close(); }
        // The picture editor hands back the JPEG it saved into WebTemp; Apply stores it.
        function SelectImage_Return(name) {
            document.getElementById('ImageIDHiddenField').value = name;
            document.getElementById('IDPhotoImage').src = '../../WebTemp/' + name;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <%-- The picture is stored from WebTemp (ImageIDHiddenField names the file there). --%>
        <asp:Image ID="IDPhotoImage" runat="server" AlternateText="" />
        <a href="#" onclick="window.open('../../User/SelectImage.aspx', 'SelectImage', 'width=640,height=480,resizable=yes,scrollbars=yes'); return false;">Choose a picture</a>
        <asp:HiddenField ID="ImageIDHiddenField" runat="server" />
        <table>
            <tr><td>First name</td><td><asp:TextBox ID="FNameTextBox" runat="server" /></td></tr>
            <tr><td>Last name</td><td><asp:TextBox ID="LNameTextBox" runat="server" /></td></tr>
            <tr><td>Display name</td><td><asp:TextBox ID="DispNameTextBox" runat="server" /></td></tr>
            <tr><td>Memo</td><td><asp:TextBox ID="MemoTextBox" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td>Home zip code</td><td><asp:TextBox ID="HomeZipCodeTextBox" runat="server" /></td></tr>
            <tr><td>Home country</td><td><asp:TextBox ID="HomeCountryTextBox" runat="server" /></td></tr>
            <tr><td>Home state</td><td><asp:TextBox ID="HomeStateTextBox" runat="server" /></td></tr>
            <tr><td>Home city</td><td><asp:TextBox ID="HomeCityTextBox" runat="server" /></td></tr>
            <tr><td>Home street</td><td><asp:TextBox ID="HomeStreetTextBox" runat="server" /></td></tr>
            <tr><td>Home phone</td><td><asp:TextBox ID="HomePhoneTextBox" runat="server" /></td></tr>
            <tr><td>Mobile</td><td><asp:TextBox ID="HomeMobileTextBox" runat="server" /></td></tr>
            <tr><td>Company</td><td><asp:TextBox ID="JobCompanyTextBox" runat="server" /></td></tr>
            <tr><td>Work zip code</td><td><asp:TextBox ID="JobZipCodeTextBox" runat="server" /></td></tr>
            <tr><td>Work country</td><td><asp:TextBox ID="JobCountryTextBox" runat="server" /></td></tr>
            <tr><td>Work state</td><td><asp:TextBox ID="JobStateTextBox" runat="server" /></td></tr>
            <tr><td>Work city</td><td><asp:TextBox ID="JobCityTextBox" runat="server" /></td></tr>
            <tr><td>Work street</td><td><asp:TextBox ID="JobStreetTextBox" runat="server" /></td></tr>
            <tr><td>Department</td><td><asp:TextBox ID="JobDepartmentTextBox" runat="server" /></td></tr>
            <tr><td>Title</td><td><asp:TextBox ID="JobTitleTextBox" runat="server" /></td></tr>
            <tr><td>Work phone</td><td><asp:TextBox ID="JobPhoneTextBox" runat="server" /></td></tr>
            <tr><td>Fax</td><td><asp:TextBox ID="JobFaxTextBox" runat="server" /></td></tr>
            <tr><td>Web page</td><td><asp:TextBox ID="JobWebPageTextBox" runat="server" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="User list" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
