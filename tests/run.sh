#!/usr/bin/env bash
# Starts the site, then tests the expense category page over HTTP as a browser uses it.
cd "$(dirname "$0")/.."
bash start.sh || { echo "0 passed, 1 failed"; exit 1; }
url=http://127.0.0.1:8080
page="$url/Backoffice/ExpenseCategory.aspx"
jar=$(mktemp)
passed=0 failed=0

check()
{
    if [ "$2" = "$3" ]; then
        passed=$((passed + 1)); echo "ok: $1"
    else
        failed=$((failed + 1)); echo "FAIL: $1: expected [$3], got [$2]"
    fi
}
sql() { mariadb -N pos -e "$1" | tr '\t\n' ' |'; }
signin() { curl -s -c "$1" -b "$1" -o /dev/null -d StaffID=7 "$url/Login.aspx"; }
get() { curl -s -b "$jar" "$page$1"; }
names() { grep -o 'title="Add Expense Data"[^>]*>[^<]*' | sed 's/.*>//' | tr '\n' '|'; }
add()
{
    form=$(curl -s -b "$1" "$page")
    curl -s -b "$1" --data-urlencode "txtExpenseCatName=$2" -d btnAddExpenseCat=Add \
        --data-urlencode "__VIEWSTATE=$(sed -n 's/.*id="__VIEWSTATE" value="\([^"]*\)".*/\1/p' <<< "$form")" \
        --data-urlencode "__EVENTVALIDATION=$(sed -n 's/.*id="__EVENTVALIDATION" value="\([^"]*\)".*/\1/p' <<< "$form")" "$page"
}

mariadb pos -e "DELETE FROM expensecategory; DELETE FROM expensedata;
    INSERT INTO expensecategory VALUES (1, 'Rent', 0, 0), (3, 'Power', 0, 0), (5, 'Old', 0, 1);
    INSERT INTO expensedata VALUES (1, 0), (3, 0), (3, 0);"

check "no session redirects to the login page" "$(curl -s -o /dev/null -w '%{http_code} %{redirect_url}' "$page")" "302 $url/Login.aspx"

signin "$jar"
list=$(get)
check "list shows the categories not deleted" "$(names <<< "$list")" "Rent|Power|"
check "list numbers its rows" "$(grep -o 'text-align:right;">[0-9]*' <<< "$list" | sed 's/.*>//' | tr '\n' ' ')" "1 2 "

add "$jar" "Fuel" > /dev/null
check "add lists the new names" "$(add "$jar" "Tax" | names)" "Rent|Power|Fuel|Tax|"
check "add takes MAX+1 as ID, deleted rows counted" "$(sql "SELECT ExpenseCategoryID, ExpenseCategoryName, Deleted FROM expensecategory WHERE ExpenseCategoryID > 5 ORDER BY 1")" "6 Fuel 0|7 Tax 0|"

add "$jar" "" > /dev/null
add "$jar" "   " > /dev/null
check "an empty box or one of spaces adds nothing" "$(sql "SELECT COUNT(*) FROM expensecategory")" "5|"

check "rename through act=s" "$(get "?act=s&ExpCateId=6&ExpCateName=Fuel%20%26%20Oil" | names)" "Rent|Power|Fuel &amp; Oil|Tax|"

check "delete through act=d hides the row" "$(get "?act=d&Cat=3" | names)" "Rent|Fuel &amp; Oil|Tax|"
check "delete flags the category's expense data" "$(sql "SELECT ExpenseCategoryID, Deleted FROM expensedata ORDER BY 1")" "1 0|3 1|3 1|"

check "a quote in the name stays inside the confirm text" "$(add "$jar" "It's \"x\"" | grep -o "confirm('[^)]*)" | tail -1)" "confirm('Do you want to delete It\\u0027s \\&quot;x\\&quot; ? ')"

jars=$(for i in $(seq 10); do mktemp; done)
for j in $jars; do
    signin "$j"
done
for i in 1 2 3 4; do
    for j in $jars; do
        add "$j" "At once $i" > /dev/null &
    done
done
wait
check "adds at once from ten sessions are all stored" "$(sql "SELECT COUNT(DISTINCT ExpenseCategoryID) FROM expensecategory WHERE ExpenseCategoryName LIKE 'At once%'")" "40|"

rm -f "$jar" $jars
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
