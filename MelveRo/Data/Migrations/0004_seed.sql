-- Rows the program expects before any user data exists.

-- Role names are the members of ZaldeTro.Dranerel.Base.AvailableRoles, with their values as ids.
INSERT INTO roles (id, rolename) VALUES (1, 'Super');
INSERT INTO roles (id, rolename) VALUES (2, 'Admin');
INSERT INTO roles (id, rolename) VALUES (3, 'Sales');
INSERT INTO roles (id, rolename) VALUES (4, 'Cashier');
INSERT INTO roles (id, rolename) VALUES (5, 'Inventory');
INSERT INTO roles (id, rolename) VALUES (6, 'Operations');
INSERT INTO roles (id, rolename) VALUES (7, 'Purchase');
INSERT INTO roles (id, rolename) VALUES (8, 'CustomerManager');

INSERT INTO appstatus (statusname, statusvalue) VALUES ('settingschanged', 0);

-- 0 = LocalBootstrapStatus.NotStarted: the first login bootstraps from the central API.
INSERT INTO bootstrap_status (local_bootstrap_status) VALUES (0);

-- The default customer, supplier and expense account (isdefault = 1) of company 1, the id the
-- central office gives its company. Person 1 is the system entry that creates them; it has no
-- login and no customer row.
INSERT INTO person (firstname, othernames, isinactive, userass) VALUES ('System', '', 0, NULL);
INSERT INTO person (firstname, othernames, isinactive, userass) VALUES ('Walk-in', 'Customer', 0, 1);
INSERT INTO customer (person_id, company_id, openingbalance, currentbalance, isdefault) VALUES (2, 1, 0, 0, 1);
INSERT INTO supplier (company_id, suppname, othernames, isinactive, userass, openingbalance, currentbalance, isdefault) VALUES (1, 'General Supplier', '', 0, 1, 0, 0, 1);
INSERT INTO expenseitems (company_id, expname, acctnumber, isinactive, openingbalance, currentbalance, expenseDesc, userass, isdefault) VALUES (1, 'General Expenses', '', 0, 0, 0, '', 1, 1);

-- The till's cash account (accttype 0 = CashAtHand): every payment screen opens on
-- CachedCashAccountRepository.Default, the settings' default cash account (id 1, this row).
INSERT INTO cashacct (company_id, acctname, acctdesc, acctnum, accttype, openingbalance, currentbalance, userass) VALUES (1, 'Cash', '', '', 0, 0, 0, 1);
