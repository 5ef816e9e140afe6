-- The tables DataAccess.InsertInvoice writes received invoices to.
CREATE TABLE InvoiceHeader (
    Id INT IDENTITY(1, 1) PRIMARY KEY,
    WorkstationIP NVARCHAR(15) NOT NULL,
    Serial_no INT NOT NULL,
    Receipt_no INT NOT NULL,
    Receipt_time DATETIME NOT NULL
);

CREATE TABLE InvoiceDetail (
    Id INT IDENTITY(1, 1) PRIMARY KEY,
    InvoiceHeaderId INT NOT NULL REFERENCES InvoiceHeader (Id),
    Serial_no INT NOT NULL,
    Receipt_no INT NOT NULL,
    Product_id INT NOT NULL,
    Name NVARCHAR(30) NOT NULL,
    Weight_quantity INT NOT NULL,
    Unit TINYINT NOT NULL,
    Price INT NOT NULL,
    Total_price INT NOT NULL
);
