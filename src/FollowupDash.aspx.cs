/*
 * Page code-behind whose load handler does nothing, so the page shows only its markup.
 */
using ClosedXML.Excel;
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace LANRERIA
{
    public class FollowupDash : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
