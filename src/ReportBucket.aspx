<%@ Page Title="Report bucket" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="ReportBucket.aspx.cs" Inherits="LANRERIA.ReportBucket" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <div id="details" runat="server">
        <h3>Reports</h3>
        <table>
            <tr>
                <td>From</td>
                <td>
                    <asp:TextBox ID="txtrangestart" runat="server" AutoPostBack="true" OnTextChanged="txtrangestart_TextChanged" placeholder="MM/dd/yyyy" />
                    <ajaxToolkit:CalendarExtender ID="txtrangestart_CalendarExtender" runat="server" TargetControlID="txtrangestart" Format="MM/dd/yyyy" />
                </td>
                <td>To</td>
                <td>
                    <asp:TextBox ID="txtrangeend" runat="server" placeholder="MM/dd/yyyy" />
                    <ajaxToolkit:CalendarExtender ID="txtrangeend_CalendarExtender" runat="server" TargetControlID="txtrangeend" Format="MM/dd/yyyy" />
                </td>
                <td>Country</td>
                <td>
                    <asp:DropDownList ID="ddlCountry" runat="server">
                        <asp:ListItem Value="">SELECT</asp:ListItem>
                        <asp:ListItem>Bahrain</asp:ListItem>
                        <asp:ListItem>Kuwait</asp:ListItem>
                        <asp:ListItem>Lebanon</asp:ListItem>
                        <asp:ListItem>Oman</asp:ListItem>
                        <asp:ListItem>Qatar</asp:ListItem>
                        <asp:ListItem>Saudi Arabia</asp:ListItem>
                        <asp:ListItem>United Arab Emirates</asp:ListItem>
                    </asp:DropDownList>
                </td>
            </tr>
        </table>
        <asp:Button ID="btncall" runat="server" Text="Complete data" OnClick="btncall_Click" />
        <asp:Button ID="btnComFollowup" runat="server" Text="Complete follow-up" OnClick="btnHistory_Click" />
        <asp:Button ID="btnLostLeads" runat="server" Text="Complete lost leads" OnClick="btnLostLeads_Click" />
        <asp:Button ID="btnDailyLoaddate" runat="server" Text="Data by load date" OnClick="btnDailyLoaddate_Click" />
        <asp:Button ID="Button1" runat="server" Text="Import data" OnClick="Button1_Click" />
    </div>

    <h3>New leads this month</h3>
    <asp:GridView ID="gvbucket" runat="server" AutoGenerateColumns="true" EmptyDataText="No leads this month." />
    <h3>Follow-ups this month</h3>
    <asp:GridView ID="gvBucketFloowup" runat="server" AutoGenerateColumns="true" EmptyDataText="No follow-ups this month." />
    <h3>Lost leads this month</h3>
    <asp:GridView ID="gvLostlead" runat="server" AutoGenerateColumns="true" EmptyDataText="No lost leads this month." />

    <h3>Assign new leads to</h3>
    <asp:GridView ID="Gridview1" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="Srno">
                <ItemTemplate><asp:Label ID="lblSrno" runat="server" Text='<%# Eval("srno") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="username" HeaderText="User name" />
            <asp:TemplateField HeaderText="Assign">
                <ItemTemplate><asp:CheckBox ID="cbAssign" runat="server" Checked='<%# GetStatus(Eval("toassign").ToString()) %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="btnAssign" runat="server" Text="Save assignment" OnClick="btnAssign_Click" />
</asp:Content>
