<%@ Page Title="Search" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Search.aspx.cs" Inherits="LANRERIA.Search" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Label ID="Label1" runat="server" Text="Search" AssociatedControlID="txtSearch" />
    <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Label ID="Label2" runat="server" Text="Status" AssociatedControlID="ddlCallstatus" />
    <asp:DropDownList ID="ddlCallstatus" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    <h3>New leads</h3>
    <asp:GridView ID="GVLISTTOCALL" runat="server" AutoGenerateColumns="false" OnRowCommand="GVLISTTOCALL_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Srno">
                <ItemTemplate><asp:LinkButton ID="lnkSrno" runat="server" CommandName="srno" CommandArgument='<%# Eval("srno") %>' Text='<%# Eval("srno") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="EMSreferencenumber" HeaderText="Lead ID" />
            <asp:BoundField DataField="FirstName" HeaderText="First name" />
            <asp:BoundField DataField="LastName" HeaderText="Last name" />
            <asp:BoundField DataField="Mobile" HeaderText="Mobile" />
            <asp:BoundField DataField="Telephone" HeaderText="Telephone" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:BoundField DataField="Status" HeaderText="Status" />
            <asp:BoundField DataField="Username" HeaderText="Agent" />
            <asp:BoundField DataField="AppointmentDate" HeaderText="Appointment" />
            <asp:BoundField DataField="CallBackDate" HeaderText="Call back" />
            <asp:BoundField DataField="Lastdatechecked" HeaderText="Last checked" />
        </Columns>
    </asp:GridView>
    <h3>Follow-ups</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Srno">
                <ItemTemplate><asp:LinkButton ID="lnkSrno" runat="server" CommandName="srno" CommandArgument='<%# Eval("srno") %>' Text='<%# Eval("srno") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="EMSreferencenumber" HeaderText="Lead ID" />
            <asp:BoundField DataField="FirstName" HeaderText="First name" />
            <asp:BoundField DataField="LastName" HeaderText="Last name" />
            <asp:BoundField DataField="Mobile" HeaderText="Mobile" />
            <asp:BoundField DataField="Telephone" HeaderText="Telephone" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:BoundField DataField="Status" HeaderText="Status" />
            <asp:BoundField DataField="Username" HeaderText="Agent" />
            <asp:BoundField DataField="AppointmentDate" HeaderText="Appointment" />
            <asp:BoundField DataField="CallBackDate" HeaderText="Call back" />
            <asp:BoundField DataField="Lastdatechecked" HeaderText="Last checked" />
        </Columns>
    </asp:GridView>
    <h3>Lost leads</h3>
    <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView2_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Srno">
                <ItemTemplate><asp:LinkButton ID="lnkSrno" runat="server" CommandName="srno" CommandArgument='<%# Eval("srno") %>' Text='<%# Eval("srno") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="EMSreferencenumber" HeaderText="Lead ID" />
            <asp:BoundField DataField="FirstName" HeaderText="First name" />
            <asp:BoundField DataField="LastName" HeaderText="Last name" />
            <asp:BoundField DataField="Mobile" HeaderText="Mobile" />
            <asp:BoundField DataField="Telephone" HeaderText="Telephone" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:BoundField DataField="Status" HeaderText="Status" />
            <asp:BoundField DataField="Username" HeaderText="Agent" />
            <asp:BoundField DataField="AppointmentDate" HeaderText="Appointment" />
            <asp:BoundField DataField="CallBackDate" HeaderText="Call back" />
            <asp:BoundField DataField="Lastdatechecked" HeaderText="Last checked" />
        </Columns>
    </asp:GridView>
</asp:Content>
