namespace LANRERIA
{
    public partial class AgentBucket
    {
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.GridView gvPrequalify;
        protected System.Web.UI.WebControls.GridView gvFollowup;
        protected System.Web.UI.WebControls.GridView gvLostleads;
    }
}
