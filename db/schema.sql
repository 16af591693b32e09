CREATE TABLE IF NOT EXISTS expensecategory (
    ExpenseCategoryID int NOT NULL PRIMARY KEY,
    ExpenseCategoryName varchar(100) NOT NULL,
    Ordering int NOT NULL DEFAULT 0,
    Deleted tinyint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS expensedata (
    ExpenseCategoryID int NOT NULL,
    Deleted tinyint NOT NULL DEFAULT 0
);
