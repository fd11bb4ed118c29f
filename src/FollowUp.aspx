<%@ Page Title="Follow-up" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="FollowUp.aspx.cs" Inherits="LANRERIA.FollowUp" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <h2>Follow-up</h2>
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
    <h3>Follow-up history</h3>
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
        <tr><td><asp:Label ID="Label10" runat="server" Text="PO Box" /></td>
            <td><asp:TextBox ID="txtPOBox" runat="server" /></td>
            <td><asp:Label ID="Label12" runat="server" Text="Address" /></td>
            <td><asp:TextBox ID="txtAddress" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label13" runat="server" Text="City" /></td>
            <td><asp:TextBox ID="txtCity" runat="server" /></td>
            <td><asp:Label ID="Label14" runat="server" Text="Mobile" /></td>
            <td><asp:TextBox ID="txtMob" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label23" runat="server" Text="Telephone" /></td>
            <td><asp:TextBox ID="txtTelephone" runat="server" /></td>
            <td><asp:Label ID="Label26" runat="server" Text="Alternate number" /></td>
            <td><asp:TextBox ID="txtAltNumber" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label15" runat="server" Text="Email" /></td>
            <td><asp:TextBox ID="txtEmail" runat="server" /></td>
            <td><asp:Label ID="Label1" runat="server" Text="Alternate email" /></td>
            <td><asp:TextBox ID="txtAltEmail" runat="server" /></td></tr>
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
            <td><asp:Label ID="Label29" runat="server" Text="Name confirmed" /></td>
            <td><asp:DropDownList ID="rblNameConfirmed" runat="server">
                    <asp:ListItem Text="SELECT" Value="" />
                    <asp:ListItem>Yes</asp:ListItem>
                    <asp:ListItem>No</asp:ListItem>
                </asp:DropDownList>
                <span id="notname" runat="server"></span></td></tr>
        <tr><td><asp:Label ID="Label30" runat="server" Text="Brand / line" /></td>
            <td><asp:Label ID="lblbrand" runat="server" /></td>
            <td></td><td></td></tr>
        <tr><td>Follow-up status</td>
            <td><asp:DropDownList ID="rblfollowupstatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblfollowupstatus_SelectedIndexChanged">
                    <asp:ListItem Text="SELECT" Value="" />
                    <asp:ListItem>Excellent</asp:ListItem>
                    <asp:ListItem>Good</asp:ListItem>
                    <asp:ListItem>Average</asp:ListItem>
                    <asp:ListItem>Terrible</asp:ListItem>
                </asp:DropDownList></td>
            <td><asp:Label ID="Label8" runat="server" Text="Follow-up description" /></td>
            <td><asp:DropDownList ID="ddlfollowupdecr" runat="server" /></td></tr>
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
        <tr><td><asp:Label ID="Label41" runat="server" Text="Appointment date" /></td>
            <td><asp:TextBox ID="txtAppointmentdate" runat="server" />
                <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtAppointmentdate" Format="MM/dd/yyyy" /></td>
            <td><asp:Label ID="Label42" runat="server" Text="Appointment time" /></td>
            <td><asp:DropDownList ID="txtAppointmentTime" runat="server">
                    <asp:ListItem Text="SELECT" Value="" />
                    <asp:ListItem>09:00 AM</asp:ListItem>
                    <asp:ListItem>10:00 AM</asp:ListItem>
                    <asp:ListItem>11:00 AM</asp:ListItem>
                    <asp:ListItem>12:00 PM</asp:ListItem>
                    <asp:ListItem>01:00 PM</asp:ListItem>
                    <asp:ListItem>02:00 PM</asp:ListItem>
                    <asp:ListItem>03:00 PM</asp:ListItem>
                    <asp:ListItem>04:00 PM</asp:ListItem>
                    <asp:ListItem>05:00 PM</asp:ListItem>
                    <asp:ListItem>06:00 PM</asp:ListItem>
                    <asp:ListItem>07:00 PM</asp:ListItem>
                    <asp:ListItem>08:00 PM</asp:ListItem>
                </asp:DropDownList></td></tr>
    </table>
    <h3>Call</h3>
    <table>
        <tr><td><asp:Label ID="Label17" runat="server" Text="Call status" /></td>
            <td><asp:DropDownList ID="ddlcalstatus" runat="server" /><asp:HiddenField ID="hdnstatus" runat="server" /></td>
            <td><asp:Label ID="Label16" runat="server" Text="Last checked" /></td>
            <td><asp:TextBox ID="txtlastdate" runat="server" ReadOnly="true" /></td></tr>
        <tr><td><asp:Label ID="Label18" runat="server" Text="Call back date" /></td>
            <td><asp:TextBox ID="txtClbDate" runat="server" />
                <ajaxToolkit:CalendarExtender ID="CalendarExtender20" runat="server" TargetControlID="txtClbDate" Format="MM/dd/yyyy" /></td>
            <td><asp:Label ID="Label20" runat="server" Text="Call back time" /></td>
            <td><asp:TextBox ID="txtClbTime" runat="server" /></td></tr>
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
