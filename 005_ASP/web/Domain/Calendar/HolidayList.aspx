<%@ Page Language="C#" Inherits="Domain_Calendar_HolidayList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Holidays</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Holidays</h3>
        <a href="CalendarList.aspx?value=<%= _domainId %>">Shared calendars</a>
        <telerik:RadGrid ID="HolidayGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="HolidayGrid_NeedDataSource" OnItemCommand="HolidayGrid_ItemCommand">
            <MasterTableView DataKeyNames="h_id" CommandItemDisplay="Top" NoMasterRecordsText="No holidays.">
                <CommandItemTemplate>
                    <asp:Button ID="AddButton" runat="server" CommandName="InitInsert" Text="Add a holiday" />
                    <asp:Button ID="AddKoButton" runat="server" CommandName="AddKoHoliday" Text="Add the Korean holidays" />
                </CommandItemTemplate>
                <Columns>
                    <telerik:GridBoundColumn DataField="h_name" HeaderText="Name" />
                    <telerik:GridTemplateColumn HeaderText="Date"><ItemTemplate><%# GetDate((int)Eval("h_type"), (int)Eval("h_lunar"), (int)Eval("h_year"), (int)Eval("h_month"), (int)Eval("h_day")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Day off"><ItemTemplate><%# (int)Eval("h_dayoff") == 1 ? "Yes" : "" %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
                <EditFormSettings EditFormType="Template">
                    <FormTemplate>
                        <table>
                            <tr><td><asp:RadioButton ID="HTypeButton1" runat="server" GroupName="HType" Checked="true" Text="Every year" /></td><td>
                                <telerik:RadComboBox ID="LunarComboBox" runat="server" Width="110px"><Items><telerik:RadComboBoxItem Text="Gregorian" Value="0" /><telerik:RadComboBoxItem Text="Lunar" Value="1" /></Items></telerik:RadComboBox>
                                <telerik:RadComboBox ID="MonthComboBox1" runat="server" Width="70px"><Items><telerik:RadComboBoxItem Text="1" Value="1" /><telerik:RadComboBoxItem Text="2" Value="2" /><telerik:RadComboBoxItem Text="3" Value="3" /><telerik:RadComboBoxItem Text="4" Value="4" /><telerik:RadComboBoxItem Text="5" Value="5" /><telerik:RadComboBoxItem Text="6" Value="6" /><telerik:RadComboBoxItem Text="7" Value="7" /><telerik:RadComboBoxItem Text="8" Value="8" /><telerik:RadComboBoxItem Text="9" Value="9" /><telerik:RadComboBoxItem Text="10" Value="10" /><telerik:RadComboBoxItem Text="11" Value="11" /><telerik:RadComboBoxItem Text="12" Value="12" /></Items></telerik:RadComboBox>
                                <telerik:RadComboBox ID="DayComboBox1" runat="server" Width="70px"><Items><telerik:RadComboBoxItem Text="1" Value="1" /><telerik:RadComboBoxItem Text="2" Value="2" /><telerik:RadComboBoxItem Text="3" Value="3" /><telerik:RadComboBoxItem Text="4" Value="4" /><telerik:RadComboBoxItem Text="5" Value="5" /><telerik:RadComboBoxItem Text="6" Value="6" /><telerik:RadComboBoxItem Text="7" Value="7" /><telerik:RadComboBoxItem Text="8" Value="8" /><telerik:RadComboBoxItem Text="9" Value="9" /><telerik:RadComboBoxItem Text="10" Value="10" /><telerik:RadComboBoxItem Text="11" Value="11" /><telerik:RadComboBoxItem Text="12" Value="12" /><telerik:RadComboBoxItem Text="13" Value="13" /><telerik:RadComboBoxItem Text="14" Value="14" /><telerik:RadComboBoxItem Text="15" Value="15" /><telerik:RadComboBoxItem Text="16" Value="16" /><telerik:RadComboBoxItem Text="17" Value="17" /><telerik:RadComboBoxItem Text="18" Value="18" /><telerik:RadComboBoxItem Text="19" Value="19" /><telerik:RadComboBoxItem Text="20" Value="20" /><telerik:RadComboBoxItem Text="21" Value="21" /><telerik:RadComboBoxItem Text="22" Value="22" /><telerik:RadComboBoxItem Text="23" Value="23" /><telerik:RadComboBoxItem Text="24" Value="24" /><telerik:RadComboBoxItem Text="25" Value="25" /><telerik:RadComboBoxItem Text="26" Value="26" /><telerik:RadComboBoxItem Text="27" Value="27" /><telerik:RadComboBoxItem Text="28" Value="28" /><telerik:RadComboBoxItem Text="29" Value="29" /><telerik:RadComboBoxItem Text="30" Value="30" /><telerik:RadComboBoxItem Text="31" Value="31" /></Items></telerik:RadComboBox></td></tr>
                            <tr><td><asp:RadioButton ID="HTypeButton2" runat="server" GroupName="HType" Text="Once" /></td><td>
                                <telerik:RadComboBox ID="YearComboBox" runat="server" Width="70px"><Items><telerik:RadComboBoxItem Text="2026" Value="2026" /><telerik:RadComboBoxItem Text="2027" Value="2027" /><telerik:RadComboBoxItem Text="2028" Value="2028" /><telerik:RadComboBoxItem Text="2029" Value="2029" /><telerik:RadComboBoxItem Text="2030" Value="2030" /><telerik:RadComboBoxItem Text="2031" Value="2031" /><telerik:RadComboBoxItem Text="2032" Value="2032" /><telerik:RadComboBoxItem Text="2033" Value="2033" /><telerik:RadComboBoxItem Text="2034" Value="2034" /><telerik:RadComboBoxItem Text="2035" Value="2035" /></Items></telerik:RadComboBox>
                                <telerik:RadComboBox ID="MonthComboBox2" runat="server" Width="70px"><Items><telerik:RadComboBoxItem Text="1" Value="1" /><telerik:RadComboBoxItem Text="2" Value="2" /><telerik:RadComboBoxItem Text="3" Value="3" /><telerik:RadComboBoxItem Text="4" Value="4" /><telerik:RadComboBoxItem Text="5" Value="5" /><telerik:RadComboBoxItem Text="6" Value="6" /><telerik:RadComboBoxItem Text="7" Value="7" /><telerik:RadComboBoxItem Text="8" Value="8" /><telerik:RadComboBoxItem Text="9" Value="9" /><telerik:RadComboBoxItem Text="10" Value="10" /><telerik:RadComboBoxItem Text="11" Value="11" /><telerik:RadComboBoxItem Text="12" Value="12" /></Items></telerik:RadComboBox>
                                <telerik:RadComboBox ID="DayComboBox2" runat="server" Width="70px"><Items><telerik:RadComboBoxItem Text="1" Value="1" /><telerik:RadComboBoxItem Text="2" Value="2" /><telerik:RadComboBoxItem Text="3" Value="3" /><telerik:RadComboBoxItem Text="4" Value="4" /><telerik:RadComboBoxItem Text="5" Value="5" /><telerik:RadComboBoxItem Text="6" Value="6" /><telerik:RadComboBoxItem Text="7" Value="7" /><telerik:RadComboBoxItem Text="8" Value="8" /><telerik:RadComboBoxItem Text="9" Value="9" /><telerik:RadComboBoxItem Text="10" Value="10" /><telerik:RadComboBoxItem Text="11" Value="11" /><telerik:RadComboBoxItem Text="12" Value="12" /><telerik:RadComboBoxItem Text="13" Value="13" /><telerik:RadComboBoxItem Text="14" Value="14" /><telerik:RadComboBoxItem Text="15" Value="15" /><telerik:RadComboBoxItem Text="16" Value="16" /><telerik:RadComboBoxItem Text="17" Value="17" /><telerik:RadComboBoxItem Text="18" Value="18" /><telerik:RadComboBoxItem Text="19" Value="19" /><telerik:RadComboBoxItem Text="20" Value="20" /><telerik:RadComboBoxItem Text="21" Value="21" /><telerik:RadComboBoxItem Text="22" Value="22" /><telerik:RadComboBoxItem Text="23" Value="23" /><telerik:RadComboBoxItem Text="24" Value="24" /><telerik:RadComboBoxItem Text="25" Value="25" /><telerik:RadComboBoxItem Text="26" Value="26" /><telerik:RadComboBoxItem Text="27" Value="27" /><telerik:RadComboBoxItem Text="28" Value="28" /><telerik:RadComboBoxItem Text="29" Value="29" /><telerik:RadComboBoxItem Text="30" Value="30" /><telerik:RadComboBoxItem Text="31" Value="31" /></Items></telerik:RadComboBox></td></tr>
                            <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="128" />
                                <asp:RequiredFieldValidator ID="NameValidator" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
                            <tr><td></td><td><asp:CheckBox ID="DayOffCheckBox" runat="server" Checked="true" Text="Day off" /></td></tr>
                        </table>
                        <asp:Button ID="InsertButton" runat="server" CommandName="PerformInsert" Text="Add" />
                        <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" CausesValidation="false" Text="Cancel" />
                    </FormTemplate>
                </EditFormSettings>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
