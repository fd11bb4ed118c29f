<%@ Page Title="Pre-qualify (dialer)" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="AddNew_Dialer.aspx.cs" Inherits="LANRERIA.PreQualified_Dialer" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <table>
        <tr>
            <td><asp:Label ID="lblsrnohead" runat="server" Text="Sr No" /></td>
            <td><asp:TextBox ID="txtsrno" runat="server" ReadOnly="true" /><asp:HiddenField ID="HiddenField1" runat="server" /></td>
            <td><asp:Label ID="Label21" runat="server" Text="Enquiry type" /></td>
            <td><asp:TextBox ID="txtenquirytype" runat="server" ReadOnly="true" /></td>
            <td><asp:Label ID="Label24" runat="server" Text="Lead source" /></td>
            <td><asp:TextBox ID="txtleadsource" runat="server" ReadOnly="true" /></td>
            <td><asp:Label ID="Label27" runat="server" Text="CRM reference" /></td>
            <td><asp:TextBox ID="txtemcreferencenumber" runat="server" ReadOnly="true" /></td>
        </tr>
    </table>
    <asp:GridView ID="gvAudit" runat="server" AutoGenerateColumns="false" EmptyDataText="No call history">
        <Columns>
            <asp:BoundField HeaderText="Sr No" DataField="srno" />
            <asp:BoundField HeaderText="Call status" DataField="callstatus" />
            <asp:BoundField HeaderText="Date" DataField="lastdatechecked" />
            <asp:BoundField HeaderText="Description" DataField="Description" />
            <asp:BoundField HeaderText="Agent" DataField="fullname" />
        </Columns>
    </asp:GridView>
    <asp:Menu ID="Menu1" runat="server" Orientation="Horizontal" OnMenuItemClick="Menu1_MenuItemClick">
        <Items>
            <asp:MenuItem Text="Lead" Value="0" Selected="true" />
            <asp:MenuItem Text="Questions" Value="1" />
            <asp:MenuItem Text="Appointment" Value="2" />
        </Items>
    </asp:Menu>
    <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0">
        <asp:View ID="Tab1" runat="server">
            <table>
                <tr>
                    <td><asp:Label ID="Label9" runat="server" Text="Title / First name" /></td>
                    <td><asp:TextBox ID="txtsal" runat="server" Width="40" /> <asp:TextBox ID="txtfirstname" runat="server" /></td>
                    <td><asp:Label ID="Label22" runat="server" Text="Last name" /></td>
                    <td><asp:TextBox ID="txtLastname" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label10" runat="server" Text="P.O. Box" /></td>
                    <td><asp:TextBox ID="txtPOBox" runat="server" /></td>
                    <td><asp:Label ID="Label12" runat="server" Text="Address" /></td>
                    <td><asp:TextBox ID="txtAddress" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label13" runat="server" Text="City" /></td>
                    <td><asp:TextBox ID="txtCity" runat="server" /></td>
                    <td><asp:Label ID="Label14" runat="server" Text="Mobile" /></td>
                    <td><asp:TextBox ID="txtMob" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label23" runat="server" Text="Telephone" /></td>
                    <td><asp:TextBox ID="txtTelephone" runat="server" /></td>
                    <td><asp:Label ID="Label26" runat="server" Text="Alternate number" /></td>
                    <td><asp:TextBox ID="txtAltNumber" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label15" runat="server" Text="Email" /></td>
                    <td><asp:TextBox ID="txtEmail" runat="server" /></td>
                    <td><asp:Label ID="Label1" runat="server" Text="Alternate email" /></td>
                    <td><asp:TextBox ID="txtAltEmail" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label2" runat="server" Text="Country" /></td>
                    <td>
                        <asp:DropDownList ID="ddlCountry" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Saudi Arabia</asp:ListItem>
                            <asp:ListItem>Kuwait</asp:ListItem>
                            <asp:ListItem>Oman</asp:ListItem>
                            <asp:ListItem>Lebanon</asp:ListItem>
                            <asp:ListItem>Bahrain</asp:ListItem>
                            <asp:ListItem>United Arab Emirates</asp:ListItem>
                            <asp:ListItem>Qatar</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                    <td><asp:Label ID="Label29" runat="server" Text="Name confirmed?" /></td>
                    <td>
                        <asp:DropDownList ID="rblNameConfirmed" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Yes</asp:ListItem>
                            <asp:ListItem>No</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td colspan="4">
                        <div id="notname" runat="server">
                            <asp:Label ID="Label30" runat="server" Text="Registered interest in" />
                            <asp:Label ID="lblbrand" runat="server" /> - registered for a test drive?
                            <asp:DropDownList ID="rbldidregistered" runat="server">
                                <asp:ListItem Value="">SELECT</asp:ListItem>
                                <asp:ListItem>Yes</asp:ListItem>
                                <asp:ListItem>No</asp:ListItem>
                            </asp:DropDownList>
                        </div>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label31" runat="server" Text="Good time to talk?" /></td>
                    <td>
                        <asp:DropDownList ID="rblGoodTime" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Yes</asp:ListItem>
                            <asp:ListItem>No</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                    <td><asp:Label ID="Label3" runat="server" Text="Dealer" /></td>
                    <td><asp:TextBox ID="txtDealer" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label4" runat="server" Text="Brand" /></td>
                    <td><asp:DropDownList ID="ddlbrands" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlbrands_SelectedIndexChanged" /></td>
                    <td><asp:Label ID="Label5" runat="server" Text="Line" /></td>
                    <td>
                        <asp:DropDownList ID="ddlLine" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label6" runat="server" Text="Model" /></td>
                    <td><asp:TextBox ID="txtModel" runat="server" /></td>
                    <td><asp:Label ID="Label7" runat="server" Text="Showroom / service centre" /></td>
                    <td><asp:DropDownList ID="txtShwsercntr" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label8" runat="server" Text="Enquiry date" /></td>
                    <td><asp:TextBox ID="txtEnquiry" runat="server" ReadOnly="true" /></td>
                    <td><asp:Label ID="Label11" runat="server" Text="Campaign source" /></td>
                    <td><asp:TextBox ID="txtCampaignSource" runat="server" ReadOnly="true" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label25" runat="server" Text="Campaign medium" /></td>
                    <td><asp:TextBox ID="txtcampaignMedium" runat="server" ReadOnly="true" /></td>
                    <td><asp:Label ID="Label28" runat="server" Text="Customer comments" /></td>
                    <td><asp:TextBox ID="txtuserComment" runat="server" TextMode="MultiLine" ReadOnly="true" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label17" runat="server" Text="Call status" /></td>
                    <td><asp:DropDownList ID="ddlcalstatus" runat="server" /><asp:HiddenField ID="hdnstatus" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label18" runat="server" Text="Call back date" /></td>
                    <td>
                        <asp:TextBox ID="txtClbDate" runat="server" />
                        <ajaxToolkit:CalendarExtender ID="CalendarExtender20" runat="server" TargetControlID="txtClbDate" Format="MM/dd/yyyy" />
                    </td>
                    <td><asp:Label ID="Label20" runat="server" Text="Call back time" /></td>
                    <td><asp:TextBox ID="txtClbTime" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label16" runat="server" Text="Last checked" /></td>
                    <td><asp:TextBox ID="txtlastdate" runat="server" ReadOnly="true" /></td>
                    <td><asp:Label ID="Label19" runat="server" Text="Call summary" /></td>
                    <td><textarea id="txtSummary" runat="server" rows="3" cols="40"></textarea></td>
                </tr>
            </table>
        </asp:View>
        <asp:View ID="Tab2" runat="server">
            <table>
                <tr>
                    <td><asp:Label ID="Label32" runat="server" Text="Top thing looked for in a new vehicle" /></td>
                    <td>
                        <asp:DropDownList ID="rbl3things" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Price</asp:ListItem>
                            <asp:ListItem>Performance</asp:ListItem>
                            <asp:ListItem>Safety</asp:ListItem>
                            <asp:ListItem>Comfort</asp:ListItem>
                            <asp:ListItem>Technology</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label33" runat="server" Text="Main driver" /></td>
                    <td>
                        <asp:DropDownList ID="rbldriving" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Self</asp:ListItem>
                            <asp:ListItem>Spouse</asp:ListItem>
                            <asp:ListItem>Family member</asp:ListItem>
                            <asp:ListItem>Driver</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label34" runat="server" Text="Purpose of the new vehicle" /></td>
                    <td>
                        <asp:DropDownList ID="rblPurpose" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Personal</asp:ListItem>
                            <asp:ListItem>Family</asp:ListItem>
                            <asp:ListItem>Business</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label35" runat="server" Text="Owns a vehicle now?" /></td>
                    <td>
                        <asp:DropDownList ID="rblCurrent" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Yes</asp:ListItem>
                            <asp:ListItem>No</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label36" runat="server" Text="Dislikes in the current vehicle" /></td>
                    <td><asp:TextBox ID="txtDontlikecurrent" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label37" runat="server" Text="Trading in the current vehicle?" /></td>
                    <td>
                        <asp:DropDownList ID="rbltrading" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Yes</asp:ListItem>
                            <asp:ListItem>No</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label39" runat="server" Text="Time frame to buy" /></td>
                    <td>
                        <asp:DropDownList ID="rbltimeframe" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Within 1 month</asp:ListItem>
                            <asp:ListItem>1 to 3 months</asp:ListItem>
                            <asp:ListItem>3 to 6 months</asp:ListItem>
                            <asp:ListItem>More than 6 months</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label40" runat="server" Text="Valid driving license?" /></td>
                    <td>
                        <asp:DropDownList ID="rbldrivinglicense" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
                            <asp:ListItem>Yes</asp:ListItem>
                            <asp:ListItem>No</asp:ListItem>
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label43" runat="server" Text="Non qualified reason" /></td>
                    <td><asp:DropDownList ID="ddlNonQualified" runat="server" /></td>
                </tr>
            </table>
        </asp:View>
        <asp:View ID="Tab3" runat="server">
            <table>
                <tr>
                    <td><asp:Label ID="Label41" runat="server" Text="Appointment date" /></td>
                    <td>
                        <asp:TextBox ID="txtAppointmentdate" runat="server" />
                        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtAppointmentdate" Format="MM/dd/yyyy" />
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="Label42" runat="server" Text="Appointment time" /></td>
                    <td>
                        <asp:DropDownList ID="txtAppointmentTime" runat="server">
                            <asp:ListItem Value="">SELECT</asp:ListItem>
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
                        </asp:DropDownList>
                    </td>
                </tr>
            </table>
        </asp:View>
    </asp:MultiView>
    <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
    <asp:Label ID="lblError" runat="server" ForeColor="Red" />
    <asp:Button ID="dummybuton1" runat="server" Text="" Style="display:none" />
    <ajaxToolkit:ModalPopupExtender ID="mpPopup" runat="server" TargetControlID="dummybuton1" PopupControlID="PanelDiplay2" CancelControlID="btnClose1" BackgroundCssClass="modalBackground" />
    <asp:Panel ID="PanelDiplay2" runat="server" Style="display:none">
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:ImageButton ID="btnClose1" runat="server" ImageUrl="~/Images/close.png" AlternateText="Close" />
                <asp:Label ID="Label38" runat="server" Text="Message" />
                <asp:Label ID="lblMP" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </asp:Panel>
</asp:Content>
