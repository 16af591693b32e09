<%@ Page Language="C#" AutoEventWireup="true" Inherits="ExpenseMange" %>
<!DOCTYPE html>
<html>
<head>
    <title>Expense Category</title>
    <script type="text/javascript">
        var rows = {};

        function showButtons(i, editing)
        {
            document.getElementById('btnE_' + i).style.display = editing ? 'none' : '';
            document.getElementById('btnD_' + i).style.display = editing ? 'none' : '';
            document.getElementById('btnS_' + i).style.display = editing ? '' : 'none';
            document.getElementById('btnRe_' + i).style.display = editing ? '' : 'none';
        }

        function onEditRow(i)
        {
            var td = document.getElementById('tdExpCategory_' + i);
            var name = td.textContent;
            rows[i] = td.innerHTML;
            td.innerHTML = '<input type="text" id="txtExpCategory_' + i + '" />';
            document.getElementById('txtExpCategory_' + i).value = name;
            showButtons(i, true);
        }

        function onSaveRow(i)
        {
            window.location = 'ExpenseCategory.aspx?act=s&ExpCateId=' + encodeURIComponent(document.getElementById('tdExpCategoryId_' + i).textContent)
                + '&ExpCateName=' + encodeURIComponent(document.getElementById('txtExpCategory_' + i).value);
        }

        function onRestoreRow(i)
        {
            document.getElementById('tdExpCategory_' + i).innerHTML = rows[i];
            showButtons(i, false);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="txtExpenseCatName" runat="server" />
        <asp:Button ID="btnAddExpenseCat" runat="server" Text="Add" OnClick="btnExpenseCat_Click" />
        <div id="tbContent" runat="server"></div>
    </form>
</body>
</html>
