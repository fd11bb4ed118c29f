// Stand-in for the AJAX Control Toolkit (not served as a package here): the two extenders the
// pages use, as plain server controls that render nothing. Dates are typed into the text boxes.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
        public string TargetControlID { get; set; }
        public string Format { get; set; }
        public DateTime? StartDate { get; set; }
    }

    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }
        public string BackgroundCssClass { get; set; }
    }
}
