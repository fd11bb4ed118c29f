namespace LANRERIA
{
    public partial class Import
    {
        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.FileUpload FileUploadControl;

        protected global::System.Web.UI.WebControls.Button btnUpload;

        protected global::System.Web.UI.WebControls.Label lblError;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

        protected global::System.Web.UI.WebControls.Button btnfollowupupload;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Image Image2;
    }
}
