<%-- Stand-in for the larger system's sign-in page: it signs in whatever staff ID it is given, checking no password. --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(Request.Params.Get("StaffID")))
        {
            Session["StaffID"] = Request.Params.Get("StaffID");
            Response.Redirect("Backoffice/ExpenseCategory.aspx");
        }
    }
</script>
<html>
<body>
    <form method="post" action="Login.aspx">
        Staff ID <input type="text" name="StaffID" /> <input type="submit" value="Sign in" />
    </form>
</body>
</html>
