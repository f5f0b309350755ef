-- Core tables of the local database, in the names and shapes the data-access SQL uses.
-- MigrationRunner runs this file in one transaction, batch by batch (GO on its own line).

-- Company, people, users, locations, sessions

CREATE TABLE company (
    id                   int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    company_affiliation  nvarchar(255) NULL,
    company_name         nvarchar(255) NULL,
    company_address      nvarchar(255) NULL,
    company_phone        nvarchar(255) NULL,
    company_logo         nvarchar(255) NULL,
    receipt_footer       nvarchar(255) NULL,
    licence_id           nvarchar(255) NULL,
    licence_type         int NULL,
    validity             int NULL,
    installation_id      nvarchar(255) NULL,
    licencee             nvarchar(255) NULL,
    contact_person       nvarchar(255) NULL,
    contact_person_phone nvarchar(255) NULL,
    install_date         datetime NULL
);

CREATE TABLE person (
    id         int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created    datetime NOT NULL DEFAULT GETDATE(),
    firstname  nvarchar(255) NOT NULL,
    othernames nvarchar(255) NULL,
    email      nvarchar(255) NULL,
    address    nvarchar(500) NULL,
    phone      nvarchar(100) NULL,
    country    nvarchar(100) NULL,
    city       nvarchar(100) NULL,
    isinactive bit NOT NULL DEFAULT 0,
    userass    int NULL
);

CREATE TABLE users (
    person_id  int NOT NULL PRIMARY KEY,
    company_id int NOT NULL,
    email      nvarchar(255) NULL,
    passcode   varchar(128) NOT NULL
);
CREATE INDEX IX_users_email ON users (email);

CREATE TABLE roles (
    id       int NOT NULL PRIMARY KEY,
    rolename varchar(50) NOT NULL UNIQUE
);

CREATE TABLE userroles (
    userid int NOT NULL,
    roleid int NULL
);
CREATE INDEX IX_userroles_userid ON userroles (userid);

CREATE TABLE userlocations (
    userid     int NOT NULL,
    locationid int NOT NULL
);
CREATE INDEX IX_userlocations_userid ON userlocations (userid);

CREATE TABLE business_location (
    id                 int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created            datetime NOT NULL DEFAULT GETDATE(),
    company_id         int NOT NULL,
    loc_name           nvarchar(255) NOT NULL,
    administrator      int NOT NULL,
    is_store           bit NOT NULL DEFAULT 0,
    email              nvarchar(255) NULL,
    contains_inventory bit NOT NULL DEFAULT 0,
    phone              nvarchar(100) NULL,
    loc_address        nvarchar(500) NULL,
    city               nvarchar(100) NULL,
    country            nvarchar(100) NULL,
    business_location  int NULL,
    is_inactive        bit NOT NULL DEFAULT 0,
    userass            int NOT NULL
);

CREATE TABLE session_data (
    id             int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    company_id     int NOT NULL,
    locationid     int NOT NULL,
    userid         int NOT NULL,
    device         nvarchar(255) NULL,
    starttime      datetime NOT NULL DEFAULT GETDATE(),
    endtime        datetime NULL,
    session_status int NOT NULL DEFAULT 0
);
CREATE INDEX IX_session_data_user ON session_data (userid, locationid, session_status);

CREATE TABLE appstatus (
    statusname  varchar(50) NOT NULL PRIMARY KEY,
    statusvalue int NOT NULL DEFAULT 0
);

CREATE TABLE bootstrap_status (
    local_bootstrap_status int NOT NULL DEFAULT 0
);

-- Settings: one row per company, created by INSERT (company_id) alone, so every other column
-- has a default.

CREATE TABLE company_policy (
    company_id                         int NOT NULL PRIMARY KEY,
    enable_copayment                   bit NOT NULL DEFAULT 0,
    enable_discount                    bit NOT NULL DEFAULT 0,
    enable_returns                     bit NOT NULL DEFAULT 0,
    enable_fulltrust                   bit NOT NULL DEFAULT 0,
    admin_is_trusted_pro               bit NOT NULL DEFAULT 0,
    allow_sales_to_make_purchase       bit NOT NULL DEFAULT 0,
    update_product_details_on_purchase bit NOT NULL DEFAULT 0,
    closewithshortage                  bit NOT NULL DEFAULT 0,
    maxallowableshortage               decimal(18,2) NOT NULL DEFAULT 0,
    printreceiptafterpayment           bit NOT NULL DEFAULT 0,
    showcustomerbalanceoninvoice       bit NOT NULL DEFAULT 0,
    enable_wholesale                   bit NOT NULL DEFAULT 0,
    hidecustomerhistory                bit NOT NULL DEFAULT 0
);

CREATE TABLE inventory_settings (
    company_id                             int NOT NULL PRIMARY KEY,
    allow_negative_inventory               bit NOT NULL DEFAULT 0,
    sell_expired_item                      bit NOT NULL DEFAULT 0,
    roundup_prices                         bit NOT NULL DEFAULT 0,
    nonadmin_can_update_inventory_quantity bit NOT NULL DEFAULT 0
);

CREATE TABLE user_limits (
    company_id                 int NOT NULL PRIMARY KEY,
    allowuserstoviewowntotals  bit NOT NULL DEFAULT 0,
    allowuserstoviewhistory    bit NOT NULL DEFAULT 0,
    allowcashiertomakepayment  bit NOT NULL DEFAULT 0,
    allowcashiertomaketransfer bit NOT NULL DEFAULT 0
);

CREATE TABLE print_options (
    company_id                 int NOT NULL PRIMARY KEY,
    default_option             nvarchar(50) NOT NULL DEFAULT 'Custom',
    sales                      nvarchar(50) NOT NULL DEFAULT 'Print 1',
    cashregister               nvarchar(50) NOT NULL DEFAULT 'Print 2',
    pickup                     nvarchar(50) NOT NULL DEFAULT 'Custom',
    showitemsinunpaidinvoice   bit NOT NULL DEFAULT 0,
    showitemsinpaidinvoice     bit NOT NULL DEFAULT 0,
    showbarcodeinunpaidinvoice bit NOT NULL DEFAULT 0,
    showbarcodeinpaidinvoice   bit NOT NULL DEFAULT 0
);

CREATE TABLE window_settings (
    company_id              int NOT NULL PRIMARY KEY,
    showhistorypanel        bit NOT NULL DEFAULT 0,
    showqueuepanel          bit NOT NULL DEFAULT 0,
    showostrackerpanel      bit NOT NULL DEFAULT 0,
    showexpiryhostlistpanel bit NOT NULL DEFAULT 0
);

-- Catalogue and stock

CREATE TABLE product (
    id                    int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created               datetime NOT NULL DEFAULT GETDATE(),
    company_id            int NOT NULL,
    product_name          nvarchar(255) NOT NULL,
    order_level           decimal(18,3) NOT NULL DEFAULT 10,
    optimum_quantity      decimal(18,3) NOT NULL DEFAULT 20,
    emergency_order_level decimal(18,3) NOT NULL DEFAULT 2,
    groupname             nvarchar(255) NULL,
    isinactive            bit NOT NULL DEFAULT 0,
    userass               int NOT NULL,
    defaultmarkup         decimal(18,2) NULL,
    barcode               nvarchar(100) NULL,
    openingbalance        decimal(18,3) NOT NULL DEFAULT 0,
    vatable               bit NOT NULL DEFAULT 0,
    vatrate               decimal(9,4) NOT NULL DEFAULT 0,
    components            nvarchar(max) NULL
);

CREATE TABLE drug_product (
    product_id           int NOT NULL PRIMARY KEY,
    is_branded           bit NOT NULL DEFAULT 0,
    manufacturer         nvarchar(255) NULL,
    ma_holder            nvarchar(255) NULL,
    country_manufactured nvarchar(255) NULL,
    dosage_form          nvarchar(255) NULL
);

CREATE TABLE drug_active_ingredients (
    drug_id         int NOT NULL,
    drug_product_id int NOT NULL,
    amount_per_unit nvarchar(100) NULL
);
CREATE INDEX IX_drug_active_ingredients ON drug_active_ingredients (drug_product_id, drug_id);

CREATE TABLE drug_product_class (
    drug_product_id int NOT NULL,
    class           varchar(100) NOT NULL
);
CREATE INDEX IX_drug_product_class ON drug_product_class (drug_product_id);

CREATE TABLE drug (
    id             int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    drug_name      nvarchar(255) NOT NULL,
    max_daily_dose varchar(100) NULL
);
CREATE INDEX IX_drug_name ON drug (drug_name);

CREATE TABLE drug_classes (
    drug_id int NOT NULL,
    class   varchar(100) NOT NULL
);
CREATE INDEX IX_drug_classes ON drug_classes (drug_id);

CREATE TABLE drug_side_effect (
    drug_id     int NOT NULL,
    side_effect varchar(255) NOT NULL
);
CREATE INDEX IX_drug_side_effect ON drug_side_effect (drug_id);

CREATE TABLE drug_contraindication (
    drug_id          int NOT NULL,
    contraindication varchar(255) NOT NULL
);
CREATE INDEX IX_drug_contraindication ON drug_contraindication (drug_id);

CREATE TABLE drug_indications (
    drug_id   int NOT NULL,
    condition varchar(255) NOT NULL,
    age       varchar(50) NULL,
    dose      varchar(100) NULL
);
CREATE INDEX IX_drug_indications ON drug_indications (drug_id);

CREATE TABLE [service] (
    id                int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created           datetime NOT NULL DEFAULT GETDATE(),
    company_id        int NOT NULL,
    serv_name         nvarchar(255) NOT NULL,
    cost              decimal(18,2) NOT NULL DEFAULT 0,
    price             decimal(18,2) NOT NULL DEFAULT 0,
    unitOfSale        nvarchar(100) NOT NULL DEFAULT '',
    expdate           datetime NULL,
    barcode           nvarchar(100) NULL,
    [description]     nvarchar(max) NULL,
    groupname         nvarchar(255) NULL,
    business_location int NOT NULL,
    isinactive        bit NOT NULL DEFAULT 0,
    userass           int NOT NULL,
    usagecount        int NOT NULL DEFAULT 0,
    lastused          datetime NOT NULL DEFAULT GETDATE(),
    vatable           bit NOT NULL DEFAULT 0,
    vatrate           decimal(9,4) NOT NULL DEFAULT 0
);

CREATE TABLE activeinventory (
    id                int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created           datetime NOT NULL DEFAULT GETDATE(),
    company_id        int NOT NULL,
    product           int NOT NULL,
    batch_no          nvarchar(100) NULL,
    manufacturingDate datetime NULL,
    exp_date          datetime NULL,
    unit_cost         decimal(18,2) NOT NULL DEFAULT 0,
    markup            decimal(18,2) NOT NULL DEFAULT 0,
    unit_price        decimal(18,2) NOT NULL DEFAULT 0,
    wholesale_price   decimal(18,2) NOT NULL DEFAULT 0,
    quantity_on_hand  decimal(18,3) NOT NULL DEFAULT 0,
    openingbalance    decimal(18,3) NULL,
    unitOfSale        nvarchar(100) NOT NULL DEFAULT '',
    shelfname         nvarchar(100) NOT NULL DEFAULT '',
    business_location int NOT NULL,
    userass           int NOT NULL,
    isinactive        bit NOT NULL DEFAULT 0,
    usagecount        int NOT NULL DEFAULT 0,
    lastused          datetime NOT NULL DEFAULT GETDATE()
);
CREATE INDEX IX_activeinventory_product ON activeinventory (product);

CREATE TABLE inventory_balance_by_location (
    inventoryid    int NOT NULL,
    locationid     int NOT NULL,
    currentbalance decimal(18,3) NOT NULL DEFAULT 0,
    PRIMARY KEY (inventoryid, locationid)
);

CREATE TABLE invitmquantitybackup (
    id             int NOT NULL,
    currentbalance decimal(18,3) NULL,
    locid          int NULL,
    backupdate     datetime NOT NULL DEFAULT GETDATE()
);

-- Parties and accounts

CREATE TABLE customer (
    person_id      int NOT NULL PRIMARY KEY,
    company_id     int NOT NULL,
    copayerid      int NULL,
    creditlimit    decimal(18,2) NULL,
    openingbalance decimal(18,2) NOT NULL DEFAULT 0,
    currentbalance decimal(18,2) NOT NULL DEFAULT 0,
    lastvisit      datetime NULL,
    accountnumber  nvarchar(100) NULL,
    isdefault      bit NOT NULL DEFAULT 0
);
CREATE INDEX IX_customer_company ON customer (company_id);

CREATE TABLE copayer (
    id             int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    company_id     int NOT NULL,
    fullname       nvarchar(255) NOT NULL,
    contactname    nvarchar(255) NULL,
    copayeraddress nvarchar(500) NULL,
    phone          nvarchar(100) NULL,
    email          nvarchar(255) NULL,
    isinactive     bit NOT NULL DEFAULT 0,
    userass        int NOT NULL,
    openingbalance decimal(18,2) NOT NULL DEFAULT 0,
    currentbalance decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE copayment (
    id           int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    company_id   int NOT NULL,
    copayerid    int NOT NULL,
    itemtype     int NOT NULL,
    itemid       int NOT NULL,
    copaypercent decimal(5,2) NOT NULL
);
CREATE INDEX IX_copayment_copayer ON copayment (copayerid, itemtype, itemid);

CREATE TABLE copayer_transactions (
    copayerid int NOT NULL,
    salesid   int NOT NULL,
    amount    decimal(18,2) NOT NULL
);
CREATE INDEX IX_copayer_transactions_sales ON copayer_transactions (salesid);

CREATE TABLE copayer_balance_adjustments (
    id               bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    company_id       int NOT NULL,
    copayer_id       int NOT NULL,
    amount           decimal(18,2) NOT NULL,
    balance_before   decimal(18,2) NOT NULL,
    balance_after    decimal(18,2) NOT NULL,
    adjustment_type  nvarchar(50) NOT NULL,
    reference_number nvarchar(100) NOT NULL,
    notes            nvarchar(max) NULL,
    created_by       int NOT NULL,
    created_at       datetime2 NOT NULL DEFAULT SYSUTCDATETIME(),
    event_id         uniqueidentifier NOT NULL DEFAULT NEWID()
);
CREATE INDEX IX_copayer_balance_adjustments_copayer ON copayer_balance_adjustments (copayer_id);

CREATE TABLE supplier (
    id             int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created        datetime NOT NULL DEFAULT GETDATE(),
    company_id     int NOT NULL,
    suppname       nvarchar(255) NOT NULL,
    othernames     nvarchar(255) NULL,
    suppaddress    nvarchar(500) NULL,
    suppcity       nvarchar(100) NULL,
    suppcountry    nvarchar(100) NULL,
    phonenum       nvarchar(100) NULL,
    email          nvarchar(255) NULL,
    isinactive     bit NOT NULL DEFAULT 0,
    userass        int NOT NULL,
    openingbalance decimal(18,2) NOT NULL DEFAULT 0,
    currentbalance decimal(18,2) NOT NULL DEFAULT 0,
    isdefault      bit NOT NULL DEFAULT 0
);

CREATE TABLE expenseitems (
    id             int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created        datetime NOT NULL DEFAULT GETDATE(),
    company_id     int NOT NULL,
    expname        nvarchar(255) NOT NULL,
    acctnumber     nvarchar(100) NULL,
    isinactive     bit NOT NULL DEFAULT 0,
    openingbalance decimal(18,2) NOT NULL DEFAULT 0,
    currentbalance decimal(18,2) NOT NULL DEFAULT 0,
    expenseDesc    nvarchar(max) NULL,
    userass        int NOT NULL,
    isdefault      bit NOT NULL DEFAULT 0
);

CREATE TABLE cashacct (
    id             int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created        datetime NOT NULL DEFAULT GETDATE(),
    company_id     int NOT NULL,
    acctname       nvarchar(255) NOT NULL,
    acctdesc       nvarchar(max) NULL,
    acctnum        nvarchar(100) NULL,
    accttype       int NOT NULL DEFAULT 0,
    openingbalance decimal(18,2) NOT NULL DEFAULT 0,
    currentbalance decimal(18,2) NOT NULL DEFAULT 0,
    userass        int NOT NULL,
    isinactive     bit NOT NULL DEFAULT 0
);

-- Inventory transactions: headers (id read back with OUTPUT inserted.id, inserted.created) and
-- lines. company_id is nullable on the headers the recycle bin restores without it.

CREATE TABLE sales (
    id                 int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created            datetime NOT NULL DEFAULT GETDATE(),
    company_id         int NULL,
    transactiondate    datetime NOT NULL,
    userass            int NOT NULL,
    total              decimal(18,2) NOT NULL DEFAULT 0,
    vattotal           decimal(18,2) NOT NULL DEFAULT 0,
    sessionID          int NOT NULL,
    amountpaid         decimal(18,2) NOT NULL DEFAULT 0,
    custid             int NOT NULL,
    duedate            datetime NOT NULL,
    invoicestatus      int NOT NULL DEFAULT 0,
    locationid         int NOT NULL,
    note               nvarchar(max) NULL,
    othercharges       decimal(18,2) NOT NULL DEFAULT 0,
    discount           decimal(18,2) NOT NULL DEFAULT 0,
    iscredit_userass   int NULL,
    iscredit_sessionID int NULL,
    dispensedsessionid int NULL
);
CREATE INDEX IX_sales_company_date ON sales (company_id, transactiondate);
CREATE INDEX IX_sales_custid ON sales (custid);

CREATE TABLE salesline (
    txid                     int NOT NULL,
    itmid                    int NULL,
    serviceid                int NULL,
    qty                      decimal(18,3) NOT NULL,
    unitcost                 decimal(18,2) NOT NULL DEFAULT 0,
    unitprice                decimal(18,2) NOT NULL DEFAULT 0,
    discounttype             int NOT NULL DEFAULT 0,
    discountvalue            decimal(18,2) NOT NULL DEFAULT 0,
    vatrate                  decimal(9,4) NULL,
    vatamount                decimal(18,2) NULL,
    base_unit_price          decimal(18,2) NULL,
    customer_unit_amount     decimal(18,2) NULL,
    copayer_unit_amount      decimal(18,2) NULL,
    applied_coverage_percent decimal(5,2) NULL,
    applied_copayer_id       int NULL
);
CREATE INDEX IX_salesline_txid ON salesline (txid);

CREATE TABLE recurringsales (
    id               int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created          datetime NOT NULL DEFAULT GETDATE(),
    company_id       int NOT NULL,
    referencesalesid int NOT NULL,
    frequency        int NOT NULL,
    totalnumber      int NOT NULL,
    currentnumber    int NOT NULL DEFAULT 0,
    cycletrackcount  int NOT NULL DEFAULT 0,
    isactive         bit NOT NULL DEFAULT 1,
    userass          int NOT NULL
);

CREATE TABLE purchase (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    discount        decimal(18,2) NOT NULL DEFAULT 0,
    othercharges    decimal(18,2) NOT NULL DEFAULT 0,
    amountpaid      decimal(18,2) NOT NULL DEFAULT 0,
    extreference    nvarchar(255) NULL,
    suppid          int NOT NULL,
    duedate         datetime NOT NULL,
    invoicestatus   int NOT NULL DEFAULT 0,
    total           decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_purchase_company_date ON purchase (company_id, transactiondate);

CREATE TABLE purchaseline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_purchaseline_txid ON purchaseline (txid);

CREATE TABLE purchaseorder (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    transactiondate datetime NOT NULL,
    duedate         datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationID      int NOT NULL,
    supplierid      int NOT NULL,
    orderstatus     int NOT NULL DEFAULT 0
);

CREATE TABLE purchaseorderline (
    txid      int NOT NULL,
    itmid     int NOT NULL,
    qty       decimal(18,3) NOT NULL,
    unitcost  decimal(18,2) NOT NULL DEFAULT 0,
    unitprice decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_purchaseorderline_txid ON purchaseorderline (txid);

CREATE TABLE returnsin (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    note            nvarchar(max) NULL,
    discount        decimal(18,2) NOT NULL DEFAULT 0,
    othercharges    decimal(18,2) NOT NULL DEFAULT 0,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    amountpaid      decimal(18,2) NOT NULL DEFAULT 0,
    salesid         int NULL,
    custid          int NOT NULL,
    refundstatus    int NOT NULL DEFAULT 0
);

CREATE TABLE returnsinline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_returnsinline_txid ON returnsinline (txid);

CREATE TABLE returnsout (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    note            nvarchar(max) NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    purchaseid      int NULL,
    suppid          int NOT NULL,
    refundstatus    int NOT NULL DEFAULT 0
);

CREATE TABLE returnsoutline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_returnsoutline_txid ON returnsoutline (txid);

CREATE TABLE requisition (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    sessionID       int NOT NULL,
    destinationid   nvarchar(255) NOT NULL DEFAULT '',
    invoicestatus   int NOT NULL DEFAULT 0,
    locationid      int NOT NULL,
    note            nvarchar(max) NULL,
    othercharges    decimal(18,2) NOT NULL DEFAULT 0,
    discount        decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE requisitionline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_requisitionline_txid ON requisitionline (txid);

CREATE TABLE siv (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    sessionID       int NOT NULL,
    destinationid   int NOT NULL,
    invoicestatus   int NOT NULL DEFAULT 0,
    locationid      int NOT NULL,
    note            nvarchar(max) NULL,
    othercharges    decimal(18,2) NOT NULL DEFAULT 0,
    discount        decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE sivline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_sivline_txid ON sivline (txid);

CREATE TABLE srv (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    sessionID       int NOT NULL,
    sourceid        nvarchar(255) NOT NULL DEFAULT '',
    invoicestatus   int NOT NULL DEFAULT 0,
    locationid      int NOT NULL,
    note            nvarchar(max) NULL,
    othercharges    decimal(18,2) NOT NULL DEFAULT 0,
    discount        decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE srvline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_srvline_txid ON srvline (txid);

CREATE TABLE inventorytransfer (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationID      int NOT NULL,
    fromlocation    int NOT NULL,
    tolocation      int NOT NULL
);

CREATE TABLE inventorytransferline (
    txid          int NOT NULL,
    itmid         int NOT NULL,
    qty           decimal(18,3) NOT NULL,
    unitcost      decimal(18,2) NOT NULL DEFAULT 0,
    unitprice     decimal(18,2) NOT NULL DEFAULT 0,
    discounttype  int NOT NULL DEFAULT 0,
    discountvalue decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_inventorytransferline_txid ON inventorytransferline (txid);

CREATE TABLE writeoff (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL,
    transactiondate datetime NOT NULL,
    total           decimal(18,2) NOT NULL DEFAULT 0,
    explanation     nvarchar(max) NULL,
    expenseid       int NOT NULL,
    writeoffstatus  int NOT NULL DEFAULT 0
);

CREATE TABLE writeoffline (
    txid      int NOT NULL,
    itmid     int NOT NULL,
    qty       decimal(18,3) NOT NULL,
    unitcost  decimal(18,2) NOT NULL DEFAULT 0,
    unitprice decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_writeoffline_txid ON writeoffline (txid);

-- Stock taking

CREATE TABLE stocktakedocument (
    id               int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created          datetime NOT NULL DEFAULT GETDATE(),
    company_id       int NOT NULL,
    stockdate        datetime NOT NULL,
    totalvalueatcost decimal(18,2) NOT NULL DEFAULT 0,
    totalvalueatsale decimal(18,2) NOT NULL DEFAULT 0,
    userass          int NOT NULL
);

CREATE TABLE stocktakeline (
    stocktakeid int NOT NULL,
    itmid       int NOT NULL,
    qty         decimal(18,3) NOT NULL DEFAULT 0,
    unitcost    decimal(18,2) NULL,
    saleprc     decimal(18,2) NULL,
    expdate     datetime NULL,
    countedby   int NOT NULL,
    PRIMARY KEY (stocktakeid, itmid)
);

CREATE TABLE stockdiscrepancyreport (
    id                 int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    reportdate         datetime NOT NULL DEFAULT GETDATE(),
    company_id         int NOT NULL,
    stocktakeid        int NULL,
    netcostdifference  decimal(18,2) NOT NULL DEFAULT 0,
    netpricedifference decimal(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE stockdiscrepancyreportline (
    reportid               int NOT NULL,
    itmid                  int NOT NULL,
    actualstockbalance     decimal(18,3) NOT NULL DEFAULT 0,
    differenceinquantity   decimal(18,3) NOT NULL DEFAULT 0,
    differenceintotalcost  decimal(18,2) NOT NULL DEFAULT 0,
    differenceintotalprice decimal(18,2) NOT NULL DEFAULT 0
);
CREATE INDEX IX_stockdiscrepancyreportline_reportid ON stockdiscrepancyreportline (reportid);

-- Money transactions

CREATE TABLE receipt (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NOT NULL,
    acctid          int NOT NULL,
    explanation     nvarchar(max) NULL,
    custid          int NOT NULL,
    salesid         int NULL,
    amount          decimal(18,2) NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    locationid      int NOT NULL
);
CREATE INDEX IX_receipt_salesid ON receipt (salesid);

CREATE TABLE payment (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NOT NULL,
    acctid          int NOT NULL,
    explanation     nvarchar(max) NULL,
    custid          int NULL,
    returnid        int NULL,
    suppid          int NULL,
    purchid         int NULL,
    expenseid       int NULL,
    amount          decimal(18,2) NOT NULL,
    userass         int NOT NULL,
    sessionID       int NOT NULL,
    transactiondate datetime NOT NULL,
    locationid      int NOT NULL
);

CREATE TABLE interaccounttransfer (
    id              int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    created         datetime NOT NULL DEFAULT GETDATE(),
    company_id      int NOT NULL,
    fromaccount     int NOT NULL,
    toaccount       int NOT NULL,
    amount          decimal(18,2) NOT NULL,
    transactiondate datetime NOT NULL,
    userass         int NOT NULL,
    sessionid       int NOT NULL,
    locationid      int NOT NULL,
    explanation     nvarchar(max) NULL,
    transferstatus  int NOT NULL DEFAULT 0
);

-- Recycle bin: log of transactions deleted for good

CREATE TABLE deathregister (
    transactiontype      nvarchar(50) NULL,
    id                   int NOT NULL,
    party                nvarchar(255) NULL,
    totalamount          decimal(18,2) NOT NULL DEFAULT 0,
    initiallydeletedby   nvarchar(255) NULL,
    permanentlydeletedby nvarchar(255) NULL,
    initiallydeletedon   datetime NULL
);
