<%@ Page Language="C#" Inherits="Domain_Calendar_CalendarList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Shared calendars</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Shared calendars</h3>
        <a href="CalendarConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New calendar</a>
        <a href="HolidayList.aspx?domain=<%= _domainId %>">Holidays</a>
        <telerik:RadGrid ID="CalendarGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnNeedDataSource="CalendarGrid_NeedDataSource" OnDeleteCommand="CalendarGrid_DeleteCommand">
            <MasterTableView DataKeyNames="c_id,c_name">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><a href="CalendarConfig.aspx?id=<%# Eval("c_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# HttpUtility.HtmlEncode(Eval("c_name")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="c_desc" HeaderText="Description" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
