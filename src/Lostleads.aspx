<%@ Page Title="Lost lead" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Lostleads.aspx.cs" Inherits="LANRERIA.Lostleads" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Lost lead</h2>
    <table>
        <tr><td><asp:Label ID="lblsrnohead" runat="server" Text="Sr No" /></td>
            <td><asp:TextBox ID="txtsrno" runat="server" ReadOnly="true" /><asp:HiddenField ID="HiddenField1" runat="server" /></td>
            <td><asp:Label ID="Label21" runat="server" Text="Enquiry type" /></td>
            <td><asp:TextBox ID="txtenquirytype" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="Label24" runat="server" Text="Lead source" /></td>
            <td><asp:TextBox ID="txtleadsource" runat="server" ReadOnly="true" /></td>
            <td><asp:Label ID="Label27" runat="server" Text="Lead reference" /></td>
            <td><asp:HyperLink ID="hypURL" runat="server" Target="_blank" /></td></tr>
    </table>
    <h3>Lead history</h3>
    <asp:GridView ID="gvAudit" runat="server" AutoGenerateColumns="false" EmptyDataText="No history">
        <Columns>
            <asp:BoundField DataField="callstatus" HeaderText="Call status" />
            <asp:BoundField DataField="lastdatechecked" HeaderText="Date" />
            <asp:BoundField DataField="Description" HeaderText="Description" />
            <asp:BoundField DataField="Agent" HeaderText="Agent" />
        </Columns>
    </asp:GridView>
    <h3>Lost-lead history</h3>
    <asp:GridView ID="gvfollowupaudit" runat="server" AutoGenerateColumns="false" EmptyDataText="No history">
        <Columns>
            <asp:BoundField DataField="callstatus" HeaderText="Call status" />
            <asp:BoundField DataField="lastdatechecked" HeaderText="Date" />
            <asp:BoundField DataField="Description" HeaderText="Description" />
            <asp:BoundField DataField="Agent" HeaderText="Agent" />
        </Columns>
    </asp:GridView>
    <h3>Customer</h3>
    <table>
        <tr><td><asp:Label ID="Label9" runat="server" Text="Title / first name" /></td>
            <td><asp:TextBox ID="txtsal" runat="server" Width="50" /> <asp:TextBox ID="txtfirstname" runat="server" /></td>
            <td><asp:Label ID="Label22" runat="server" Text="Last name" /></td>
            <td><asp:TextBox ID="txtLastname" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label10" runat="server" Text="Mobile" /></td>
            <td><asp:TextBox ID="txtMob" runat="server" /></td>
            <td><asp:Label ID="Label12" runat="server" Text="Telephone" /></td>
            <td><asp:TextBox ID="txtTelephone" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label13" runat="server" Text="Email" /></td>
            <td><asp:TextBox ID="txtEmail" runat="server" /></td>
            <td><asp:Label ID="Label29" runat="server" Text="Name confirmed" /></td>
            <td><asp:DropDownList ID="rblNameConfirmed" runat="server">
                    <asp:ListItem Text="SELECT" Value="" />
                    <asp:ListItem>Yes</asp:ListItem>
                    <asp:ListItem>No</asp:ListItem>
                </asp:DropDownList></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="Country" /></td>
            <td><asp:DropDownList ID="ddlCountry" runat="server">
                    <asp:ListItem Text="SELECT" Value="" />
                    <asp:ListItem>Saudi Arabia</asp:ListItem>
                    <asp:ListItem>Kuwait</asp:ListItem>
                    <asp:ListItem>Oman</asp:ListItem>
                    <asp:ListItem>Lebanon</asp:ListItem>
                    <asp:ListItem>Bahrain</asp:ListItem>
                    <asp:ListItem>United Arab Emirates</asp:ListItem>
                    <asp:ListItem>Qatar</asp:ListItem>
                </asp:DropDownList></td>
            <td></td><td></td></tr>
        <tr><td><asp:Label ID="Label31" runat="server" Text="Customer comments" /></td>
            <td colspan="3"><asp:TextBox ID="txtcustcomments" runat="server" TextMode="MultiLine" Columns="60" Rows="2" /></td></tr>
    </table>
    <h3>Vehicle and dealer</h3>
    <table>
        <tr><td><asp:Label ID="Label3" runat="server" Text="Dealer" /></td>
            <td><asp:TextBox ID="txtDealer" runat="server" /></td>
            <td><asp:Label ID="Label4" runat="server" Text="Brand" /></td>
            <td><asp:TextBox ID="txtBrand" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label5" runat="server" Text="Line" /></td>
            <td><asp:TextBox ID="txtLine" runat="server" /></td>
            <td><asp:Label ID="Label6" runat="server" Text="Model" /></td>
            <td><asp:TextBox ID="txtModel" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label7" runat="server" Text="Showroom / service centre" /></td>
            <td><asp:DropDownList ID="txtShwsercntr" runat="server" /></td>
            <td></td><td></td></tr>
    </table>
    <h3>Call</h3>
    <table>
        <tr><td><asp:Label ID="Label17" runat="server" Text="Call status" /></td>
            <td><asp:DropDownList ID="ddlcalstatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlcalstatus_SelectedIndexChanged" /><asp:HiddenField ID="hdnstatus" runat="server" /></td>
            <td><asp:Label ID="Label1" runat="server" Text="Sub-status" /></td>
            <td><asp:DropDownList ID="ddlSubStatus" runat="server">
                    <asp:ListItem Text="SELECT" Value="" />
                </asp:DropDownList></td></tr>
        <tr><td><asp:Label ID="Label18" runat="server" Text="Call back date" /></td>
            <td><asp:TextBox ID="txtClbDate" runat="server" />
                <ajaxToolkit:CalendarExtender ID="CalendarExtender20" runat="server" TargetControlID="txtClbDate" Format="MM/dd/yyyy" /></td>
            <td><asp:Label ID="Label20" runat="server" Text="Call back time" /></td>
            <td><asp:TextBox ID="txtClbTime" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label16" runat="server" Text="Last checked" /></td>
            <td><asp:TextBox ID="txtlastdate" runat="server" ReadOnly="true" /></td>
            <td></td><td></td></tr>
        <tr><td><asp:Label ID="Label19" runat="server" Text="Summary" /></td>
            <td colspan="3"><textarea id="txtSummary" runat="server" cols="60" rows="3"></textarea></td></tr>
    </table>
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <asp:Label ID="lblError" runat="server" ForeColor="Red" />

    <asp:Button ID="dummybuton1" runat="server" Text="" style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="mpPopup" runat="server" TargetControlID="dummybuton1" PopupControlID="PanelDiplay2" CancelControlID="btnClose1" BackgroundCssClass="modalBackground" />
    <asp:Panel ID="PanelDiplay2" runat="server" style="display:none">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:ImageButton ID="btnClose1" runat="server" ImageUrl="~/Images/close.png" AlternateText="Close" />
                <asp:Label ID="Label38" runat="server" Text="Message" />
                <asp:Label ID="lblMP" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
</asp:Content>
