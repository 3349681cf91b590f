<%@ Page Language="C#" Inherits="Domain_Filebox_FileboxList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Shared fileboxes</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Shared fileboxes</h3>

        <telerik:RadGrid ID="FileboxGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnNeedDataSource="FileboxGrid_NeedDataSource" OnDeleteCommand="FileboxGrid_DeleteCommand">
            <MasterTableView DataKeyNames="fb_id,fb_name">
                <Columns>
                    <telerik:GridBoundColumn DataField="fb_name" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="fb_desc" HeaderText="Description" />
                    <telerik:GridTemplateColumn HeaderText="Used"><ItemTemplate><%# GetUsageString((long)Eval("fb_usedSize"), (long)Eval("fb_permitSize")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
