-- Recycle bin: copies of deleted transactions, written by INSERT ... SELECT before the delete and
-- read back, restored or dropped by the deleted-inventory bin. Ids are copied, not generated.

CREATE SCHEMA backupschema
GO

CREATE TABLE backupschema.sales (
    id                 int NOT NULL,
    created            datetime NOT NULL,
    transactiondate    datetime NOT NULL,
    userass            int NOT NULL,
    total              decimal(18,2) NOT NULL,
    sessionID          int NOT NULL,
    custid             int NOT NULL,
    duedate            datetime NOT NULL,
    invoicestatus      int NOT NULL,
    locationid         int NOT NULL,
    note               nvarchar(max) NULL,
    othercharges       decimal(18,2) NULL,
    discount           decimal(18,2) NULL,
    iscredit_userass   int NULL,
    iscredit_sessionID int NULL,
    dispensedsessionid int NULL,
    deletedbyname      nvarchar(255) NULL,
    deletedbyid        int NOT NULL,
    backupdate         datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.salesline (
    txid                     int NOT NULL,
    itmid                    int NULL,
    qty                      decimal(18,3) NOT NULL,
    unitprice                decimal(18,2) NOT NULL,
    unitcost                 decimal(18,2) NOT NULL,
    discounttype             int NOT NULL,
    discountvalue            decimal(18,2) NOT NULL,
    base_unit_price          decimal(18,2) NULL,
    customer_unit_amount     decimal(18,2) NULL,
    copayer_unit_amount      decimal(18,2) NULL,
    applied_coverage_percent decimal(5,2) NULL,
    applied_copayer_id       int NULL
);

CREATE TABLE backupschema.purchase (
    id              int NOT NULL,
    created         datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    discount        decimal(18,2) NOT NULL,
    othercharges    decimal(18,2) NOT NULL,
    amountpaid      decimal(18,2) NOT NULL,
    extreference    nvarchar(255) NULL,
    suppid          int NOT NULL,
    duedate         datetime NOT NULL,
    invoicestatus   int NOT NULL,
    total           decimal(18,2) NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.purchaseline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitprice     decimal(18,2) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.purchaseorder (
    id              int NOT NULL,
    created         datetime NOT NULL,
    total           decimal(18,2) NOT NULL,
    transactiondate datetime NOT NULL,
    duedate         datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationID      int NOT NULL,
    supplierid      int NOT NULL,
    orderstatus     int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.purchaseorderline (
    txid      int NOT NULL,
    itmid     int NOT NULL,
    qty       decimal(18,3) NOT NULL,
    unitcost  decimal(18,2) NOT NULL,
    unitprice decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.returnsin (
    id              int NOT NULL,
    created         datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    note            nvarchar(max) NULL,
    discount        decimal(18,2) NOT NULL,
    othercharges    decimal(18,2) NOT NULL,
    total           decimal(18,2) NOT NULL,
    amountpaid      decimal(18,2) NOT NULL,
    salesid         int NULL,
    custid          int NOT NULL,
    refundstatus    int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.returnsinline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL,
    unitprice     decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.returnsout (
    id              int NOT NULL,
    created         datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    note            nvarchar(max) NULL,
    total           decimal(18,2) NOT NULL,
    purchaseid      int NULL,
    suppid          int NOT NULL,
    refundstatus    int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.returnsoutline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL,
    unitprice     decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.requisition (
    id              int NOT NULL,
    created         datetime NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    total           decimal(18,2) NOT NULL,
    sessionID       int NOT NULL,
    destinationid   nvarchar(255) NOT NULL,
    note            nvarchar(max) NULL,
    othercharges    decimal(18,2) NULL,
    discount        decimal(18,2) NULL,
    invoicestatus   int NOT NULL,
    locationid      int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.requisitionline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitprice     decimal(18,2) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.siv (
    id              int NOT NULL,
    created         datetime NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    total           decimal(18,2) NOT NULL,
    sessionID       int NOT NULL,
    destinationid   int NOT NULL,
    note            nvarchar(max) NULL,
    othercharges    decimal(18,2) NULL,
    discount        decimal(18,2) NULL,
    invoicestatus   int NOT NULL,
    locationid      int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.sivline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitprice     decimal(18,2) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.srv (
    id              int NOT NULL,
    created         datetime NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    total           decimal(18,2) NOT NULL,
    sessionID       int NOT NULL,
    sourceid        nvarchar(255) NOT NULL,
    note            nvarchar(max) NULL,
    othercharges    decimal(18,2) NULL,
    discount        decimal(18,2) NULL,
    invoicestatus   int NOT NULL,
    locationid      int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.srvline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitprice     decimal(18,2) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.inventorytransfer (
    id              int NOT NULL,
    created         datetime NOT NULL,
    total           decimal(18,2) NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationID      int NOT NULL,
    fromlocation    int NOT NULL,
    tolocation      int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.inventorytransferline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL,
    discounttype  int NOT NULL,
    discountvalue decimal(18,2) NOT NULL,
    unitprice     decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.writeoff (
    id              int NOT NULL,
    created         datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    total           decimal(18,2) NOT NULL,
    explanation     nvarchar(max) NULL,
    expenseid       int NOT NULL,
    writeoffstatus  int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.writeoffline (
    txid      int NOT NULL,
    itmid     int NOT NULL,
    qty       decimal(18,3) NOT NULL,
    unitcost  decimal(18,2) NOT NULL,
    unitprice decimal(18,2) NOT NULL
);

CREATE TABLE backupschema.receipt (
    id              int NOT NULL,
    created         datetime NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    amount          decimal(18,2) NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    custid          int NOT NULL,
    acctid          int NOT NULL,
    explanation     nvarchar(max) NULL,
    salesid         int NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

CREATE TABLE backupschema.payment (
    id              int NOT NULL,
    created         datetime NOT NULL,
    acctid          int NOT NULL,
    explanation     nvarchar(max) NULL,
    custid          int NULL,
    returnid        int NULL,
    suppid          int NULL,
    purchid         int NULL,
    expenseid       int NULL,
    amount          decimal(18,2) NOT NULL,
    userass         int NOT NULL,
    sessionid       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NOT NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);

-- Written without who deleted it.
CREATE TABLE backupschema.interaccounttransfer (
    id              int NOT NULL,
    created         datetime NOT NULL,
    fromaccount     int NOT NULL,
    toaccount       int NOT NULL,
    amount          decimal(18,2) NOT NULL,
    transactiondate datetime NOT NULL,
    transferstatus  int NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    deletedbyname   nvarchar(255) NULL,
    deletedbyid     int NULL,
    backupdate      datetime NOT NULL DEFAULT GETDATE()
);
