<%@ Page Language="C#" Inherits="MailServer_WebAccessConnList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Web access: logged-on users</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Web access: logged-on users</h3>
        <telerik:RadGrid ID="LoginGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LoginGrid_NeedDataSource" OnDeleteCommand="LoginGrid_DeleteCommand">
            <MasterTableView DataKeyNames="au_email,au_appname">
                <Columns>
                    <telerik:GridBoundColumn DataField="au_email" HeaderText="User" />
                    <telerik:GridBoundColumn DataField="au_appname" HeaderText="Application" />
                    <telerik:GridBoundColumn DataField="au_ip" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="au_logintime" HeaderText="Logged on" DataFormatString="{0:s}" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Log off" ConfirmText="Log this user off?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
