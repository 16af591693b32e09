/*
 * Lists expense categories as an HTML table and lets a session holding a StaffID add, rename or
 * delete them. Page_Load opens the shared connection, applies any rename or delete named by the
 * "act" request value, then rebuilds the table, and Page_Unload closes that connection. The add
 * button's handler takes the next ID from the current maximum, inserts the row and rebuilds the
 * table. Deleting only sets Deleted=1, and the listing shows rows where Deleted=0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using POSMySQL.POSControl;
using MySql.Data.MySqlClient;

public class ExpenseMange : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected TextBox txtExpenseCatName;
    protected Button btnAddExpenseCat;
    protected HtmlGenericControl tbContent;
    protected HtmlForm form1;

    CDBUtil dbUtil = new CDBUtil();
    /// <summary>
    /// Replaced by the opened connection in Page_Load, and every database method here uses it, so
    /// they must run after Page_Load has set it.
    /// </summary>
    MySqlConnection conn = new MySqlConnection();
    /// <summary>
    /// Static, so one lock is shared by all requests in this process, not one per page instance.
    /// </summary>
    static readonly object addCategoryLock = new object();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["StaffID"] != null)
        {
            conn = dbUtil.EstablishConnection();

            // Only "d" and "s" change data, and any other value just rebuilds the table.
            if (Request.Params.Get("act") != null)
            {
                switch (Request.Params.Get("act"))
                {
                    case "d":
                        DeleteExpenseCategory();
                        break;
                    case "s":
                        UpdateExpenseCategory();
                        break;
                }
            }

            // Runs after the change so the table already shows it.
            GenExpenseCategoryHtmlTable();
        }
        else
        {
            // No connection is opened on this path, so Page_Unload closes the field's unopened
            // one.
            Response.Redirect("../Login.aspx");
        }
    }
    protected void Page_Unload(object sender, EventArgs e)
    {
        conn.Close();
    }

    /// <summary>
    /// The row index i links the hidden ID cell, the name cell and the four buttons by their ids,
    /// such as tdExpCategory_2 and btnE_2 for the third row, which shows "3" in its first cell;
    /// onEditRow, onSaveRow and onRestoreRow receive that index.
    /// </summary>
    protected void GenExpenseCategoryHtmlTable()
    {
        StringBuilder sb = new StringBuilder();
        DataTable dtExpenseCategory = GetExpenseCategory();

        sb.Append("<table id=\"tbExpCategory\" class=\"blue\" style=\"width:60% !important;\">");
        sb.Append("<tr>");
        sb.Append("<th class=\"smallTdHeader\">#</th><th style=\"display:none;\"></th><th class=\"smallTdHeader\">Expense Category</th><th>&nbsp;</th>");
        sb.Append("</tr>");
        sb.Append("<tbody>");

        for (int i = 0; i < dtExpenseCategory.Rows.Count; i++)
        {
            string catName = Convert.ToString(dtExpenseCategory.Rows[i]["ExpenseCategoryName"]);
            sb.Append("<tr>");
            sb.Append("<td class=\"smalltext\" style=\"width:4%; text-align:right;\">" + (i + 1) + "</td>");
            sb.Append("<td id=\"tdExpCategoryId_" + i + "\" style=\"display:none\">" + dtExpenseCategory.Rows[i]["ExpenseCategoryID"] + "</td>");
            sb.Append("<td id=\"tdExpCategory_" + i + "\" class=\"smalltext\">");
            sb.Append("<a href=\"#\" title=\"Add Expense Data\" onclick=\"window.open('ExpenseData.aspx?Cat=" + dtExpenseCategory.Rows[i]["ExpenseCategoryID"] + "', 'newWindow', 'width=650,height=400,location=no,menubar=no', true);\">" + HttpUtility.HtmlEncode(catName) + "</a></td>");
            sb.Append("<td class=\"smalltext\" style=\"text-align:center; width:10%;\"> ");
            sb.Append("<a id=\"btnE_" + i + "\" title=\"Edit\" href=\"#\" onclick=\"onEditRow('" + i + "');\"\"><img src=\"../images/Backoffice/edit.png\" /></a>");
            // The name sits in a JavaScript string inside an HTML attribute, so it is
            // JavaScript-encoded first and attribute-encoded second.
            sb.Append("<a id=\"btnD_" + i + "\" title=\"Delete\" href=\"#\" onclick=\"if(confirm('Do you want to delete " + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(catName)) + " ? ')) window.location='ExpenseCategory.aspx?act=d&Cat=" + dtExpenseCategory.Rows[i]["ExpenseCategoryID"] + "';\"\"><img src=\"../images/Backoffice/delete.png\" /></a>");
            sb.Append("<a id=\"btnS_" + i + "\" title=\"Save\" href=\"#\" onclick=\"onSaveRow('" + i + "')\" style=\"display:none;\"><img src=\"../images/Backoffice/save.gif\" /></a>");
            sb.Append("<a id=\"btnRe_" + i + "\" title=\"Cancel\" href=\"#\" onclick=\"onRestoreRow('" + i + "')\" style=\"display:none;\"><img src=\"../images/Backoffice/undo.png\" /></a> ");
            sb.Append("</td>");
            sb.Append("</tr>");
        }

        sb.Append("</tbody>");
        sb.Append("</table>");

        tbContent.InnerHtml = sb.ToString();
    }

    /// <summary>
    /// Returns one past the highest ID, for example 8 when IDs 1, 2 and 7 exist, or 1 when the
    /// table is empty because MAX then gives NULL. Deleted rows count too, so their IDs are not
    /// reused.
    /// </summary>
    protected int GetMaxCategoryID()
    {
        int iMax = 0;

        string sql = "SELECT MAX(ExpenseCategoryID) AS MaxCat FROM expensecategory";
        MySqlCommand comm = new MySqlCommand(sql, conn);

        using (MySqlDataReader reader = comm.ExecuteReader())
        {
            if (reader.Read())
            {
                if (reader["MaxCat"] != DBNull.Value)
                {
                    iMax = Convert.ToInt32(reader["MaxCat"]);
                }
            }
        }

        return iMax + 1;
    }

    protected void DeleteExpenseCategory()
    {
        // The category is marked first, then every expense data row under it, both keyed by the
        // Cat request value.
        string strSql = "UPDATE expensecategory SET Deleted=1 WHERE ExpenseCategoryID=@Cat";
        MySqlCommand mysqlComd = new MySqlCommand(strSql, conn);
        mysqlComd.Parameters.AddWithValue("@Cat", Request.Params.Get("Cat"));
        mysqlComd.ExecuteNonQuery();

        strSql = "UPDATE expensedata SET Deleted=1 WHERE ExpenseCategoryID=@Cat";
        mysqlComd = new MySqlCommand(strSql, conn);
        mysqlComd.Parameters.AddWithValue("@Cat", Request.Params.Get("Cat"));
        mysqlComd.ExecuteNonQuery();
    }

    protected void btnExpenseCat_Click(object sender, EventArgs e)
    {
        // An empty box, or one of only spaces, adds nothing.
        if (txtExpenseCatName.Text.Trim() != "")
        {
            // The ID is read and then inserted in two separate commands, so adds take turns here
            // and two concurrent adds can't compute the same ID.
            lock (addCategoryLock)
            {
                int iMaxCatId = GetMaxCategoryID();

                // The ID is built into the SQL as an integer, while the name goes in as a
                // parameter.
                string sql = "INSERT INTO expensecategory \n  VALUES (" + iMaxCatId + ", @CatName, 0, 0)";

                MySqlCommand comm = new MySqlCommand(sql, conn);
                comm.Parameters.AddWithValue("@CatName", txtExpenseCatName.Text.Trim());
                comm.ExecuteNonQuery();
            }
        }

        // The box is cleared whether or not a row was added.
        txtExpenseCatName.Text = "";
        // On a postback Page_Load has already built the table before this handler runs, so it is
        // rebuilt here to include the new row.
        GenExpenseCategoryHtmlTable();
    }

    protected void UpdateExpenseCategory()
    {
        // Both the new name and the ID come from request values, not from the form controls.
        string strSql = "UPDATE expensecategory SET ExpenseCategoryName = @ExpCateName  WHERE ExpenseCategoryID=@ExpCateId";
        MySqlCommand mysqlComd = new MySqlCommand(strSql, conn);
        mysqlComd.Parameters.AddWithValue("@ExpCateName", Request.Params.Get("ExpCateName"));
        mysqlComd.Parameters.AddWithValue("@ExpCateId", Request.Params.Get("ExpCateId"));
        mysqlComd.ExecuteNonQuery();
    }

    protected DataTable GetExpenseCategory()
    {
        string strSql = "SELECT * FROM expensecategory WHERE Deleted=0";
        return dbUtil.List(strSql, conn);
    }
}
