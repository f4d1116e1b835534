-- Sample data for the tests and the README's example. Client 11, organizations 11 (the role's) and 12 (not its),
-- role 102. Business tables X_Order (main) > X_Line (child) > X_Detail (grandchild), C_BPartner (lookup).
CREATE TABLE IF NOT EXISTS C_BPartner (C_BPartner_ID INTEGER PRIMARY KEY, AD_Client_ID INTEGER, AD_Org_ID INTEGER, Name VARCHAR(60));
CREATE TABLE IF NOT EXISTS X_Order (X_Order_ID INTEGER PRIMARY KEY, AD_Client_ID INTEGER, AD_Org_ID INTEGER, DocumentNo VARCHAR(30),
    DateOrdered DATE, C_BPartner_ID INTEGER, C_DocType_ID INTEGER, DocStatus VARCHAR(2), GrandTotal NUMERIC);
CREATE TABLE IF NOT EXISTS X_Line (X_Line_ID INTEGER PRIMARY KEY, AD_Client_ID INTEGER, AD_Org_ID INTEGER, X_Order_ID INTEGER, Line INTEGER, Qty NUMERIC);
CREATE TABLE IF NOT EXISTS X_Detail (X_Detail_ID INTEGER PRIMARY KEY, AD_Client_ID INTEGER, AD_Org_ID INTEGER, X_Line_ID INTEGER, Note VARCHAR(60));
TRUNCATE C_BPartner, X_Order, X_Line, X_Detail, AD_Language, AD_Message, AD_Message_Trl, AD_Role, AD_Role_OrgAccess, AD_OrgInfo,
    AD_Table, AD_Column, AD_Ref_List, AD_Ref_List_Trl, C_DocType, AD_Process, AD_Process_Para, AD_PInstance, AD_PInstance_Para,
    AD_ReportFormat, AD_ReportTable, AD_ReportItem, T_Report, PA_ReportLine;

INSERT INTO AD_Language VALUES ('en_US', 'Y'), ('de_DE', 'N');
INSERT INTO AD_Message (AD_Message_ID, Value, MsgText) VALUES (1, 'ProcessNoProcedure', 'No procedure'), (2, 'Amount', 'Amount');
INSERT INTO AD_Message_Trl VALUES (2, 'de_DE', 'Betrag');
INSERT INTO AD_Role VALUES (102, 11, 'N'), (103, 11, 'Y');
INSERT INTO AD_Role_OrgAccess (AD_Role_ID, AD_Org_ID) VALUES (102, 11);
INSERT INTO AD_OrgInfo VALUES (11, NULL), (12, NULL);
INSERT INTO C_BPartner VALUES (1, 11, 11, 'Alpha'), (2, 11, 11, 'Beta'), (3, 11, 11, 'Gamma');
INSERT INTO C_DocType VALUES (300, 502);
INSERT INTO X_Order VALUES
    (1, 11, 11, 'SO-1', '2024-01-10', 1, NULL, 'CO', 100),
    (2, 11, 11, 'SO-2', '2024-02-15', 2, 300,  'DR', 250),
    (3, 11, 11, 'SO-3', '2024-03-20', 3, NULL, 'CO', 75),
    (4, 11, 12, 'SO-4', '2024-02-16', 1, NULL, 'CO', 999),
    (5, 12, 11, 'SO-5', '2024-02-17', 1, NULL, 'CO', 888);
INSERT INTO X_Line VALUES (11, 11, 11, 1, 10, 4), (12, 11, 11, 1, 20, 6), (21, 11, 11, 2, 10, 1), (31, 11, 11, 3, 10, 9);
INSERT INTO X_Detail VALUES (111, 11, 11, 11, 'first'), (211, 11, 11, 21, 'second'), (311, 11, 11, 31, 'third');

INSERT INTO AD_Table (AD_Table_ID, TableName) VALUES (290, 'C_BPartner'), (900, 'X_Order'), (901, 'X_Line'), (902, 'X_Detail'), (903, 'T_Report');
INSERT INTO AD_Column (AD_Column_ID, AD_Table_ID, ColumnName, AD_Reference_ID, AD_Reference_Value_ID, IsMandatory, IsParent, IsIdentifier, IsTranslated, SeqNo, ColumnSQL) VALUES
    (2901, 290, 'Name', 10, NULL, 'Y', 'N', 'Y', 'N', 1, NULL),
    (9001, 900, 'X_Order_ID', 13, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9002, 900, 'DocumentNo', 10, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9003, 900, 'DateOrdered', 15, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9004, 900, 'C_BPartner_ID', 19, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9005, 900, 'C_DocType_ID', 19, NULL, 'N', 'N', 'N', 'N', NULL, NULL),
    (9006, 900, 'DocStatus', 17, 131, 'N', 'N', 'N', 'N', NULL, NULL),
    (9007, 900, 'GrandTotal', 12, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9011, 901, 'X_Line_ID', 13, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9012, 901, 'X_Order_ID', 19, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9013, 901, 'Line', 11, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9014, 901, 'Qty', 29, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9021, 902, 'X_Detail_ID', 13, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9022, 902, 'X_Line_ID', 19, NULL, 'Y', 'N', 'N', 'N', NULL, NULL),
    (9023, 902, 'Note', 10, NULL, 'N', 'N', 'N', 'N', NULL, NULL),
    (9031, 903, 'Name', 10, NULL, 'N', 'N', 'N', 'N', NULL, NULL);
INSERT INTO AD_Ref_List VALUES (1311, 131, 'CO', 'Completed'), (1312, 131, 'DR', 'Drafted');
INSERT INTO AD_Ref_List_Trl VALUES (1311, 'de_DE', 'Abgeschlossen'), (1312, 'de_DE', 'Entwurf');

-- Processes: 2001 the RALBEVIO report (definition files orders.xml;lines.xml), 2002 a composer report with format 501
-- (X_Order > X_Line > X_Detail), 2003 a grid format 503, 2004 a financial format 504, 2005 a RALBEVIO report whose
-- SQL has no WHERE, 2006 a composer report with format 505 (C_BPartner > X_Order > X_Line).
INSERT INTO AD_Process (AD_Process_ID, Name, ReportPath, SqlQuery, IsReport, AD_ReportFormat_ID) VALUES
    (2001, 'Orders', 'orders.xml;lines.xml', 'SELECT X_Order.DocumentNo, C_BPartner.Name, X_Order.GrandTotal FROM X_Order JOIN C_BPartner ON (C_BPartner.C_BPartner_ID=X_Order.C_BPartner_ID) ;SELECT Line, Qty FROM X_Line WHERE X_Order_ID=1', 'Y', NULL),
    (2002, 'Order document', NULL, NULL, 'Y', 501),
    (2003, 'Order list', NULL, NULL, 'Y', 503),
    (2004, 'Balance', NULL, NULL, 'Y', 504),
    (2005, 'Order numbers', 'orders.xml;lines.xml', 'SELECT X_Order.DocumentNo AS FromNo FROM X_Order;SELECT Line, Qty FROM X_Line WHERE X_Order_ID=1', 'Y', NULL),
    (2006, 'Partner orders', NULL, NULL, 'Y', 505);
INSERT INTO AD_Process_Para (AD_Process_ID, ColumnName, Name, AD_Reference_ID, AD_Reference_Value_ID, IsRange) VALUES
    (2001, 'DateOrdered', 'Date ordered', 15, NULL, 'Y'), (2001, 'C_BPartner_ID', 'Partner', 19, NULL, 'N'),
    (2001, 'DocumentNo', 'Document no', 10, NULL, 'N'),
    (2002, 'DateOrdered', 'Date ordered', 15, NULL, 'Y'), (2003, 'DocumentNo', 'Document no', 10, NULL, 'N');
-- Instances: 3001 record 1; 3002 date range + partner list; 3003 one partner + document no; 3011 record 1;
-- 3004 document no list; 3005 no parameters; 3012 date range; 3013 record 2 (document type 300 names format 502);
-- 3021 grid; 3031 financial; 3041 partner 1.
INSERT INTO AD_PInstance VALUES (3001, 2001, 1), (3002, 2001, 0), (3003, 2001, 0), (3004, 2001, 0), (3005, 2005, 0),
    (3011, 2002, 1), (3012, 2002, 0), (3013, 2002, 2), (3021, 2003, 0), (3031, 2004, 0), (3041, 2006, 1);
INSERT INTO AD_PInstance_Para (AD_PInstance_ID, SeqNo, ParameterName, P_String, P_Date, P_Date_To, Info, Info_To) VALUES
    (3002, 10, 'DateOrdered', NULL, '2024-01-01', '2024-02-28', '01/01/2024', '02/28/2024'),
    (3002, 20, 'C_BPartner_ID', '1,2', NULL, NULL, 'Alpha, Beta', NULL),
    (3003, 10, 'C_BPartner_ID', '3', NULL, NULL, 'Gamma', NULL),
    (3003, 20, 'DocumentNo', 'so-3', NULL, NULL, 'so-3', NULL),
    (3004, 10, 'DocumentNo', 'SO-1,SO-3', NULL, NULL, 'SO-1,SO-3', NULL),
    (3012, 10, 'DateOrdered', NULL, '2024-02-01', '2024-03-31', '02/01/2024', '03/31/2024');

INSERT INTO AD_ReportFormat (AD_ReportFormat_ID, Name, AD_ReportTemplate, AD_ShowGridFormat, AD_ShowParameter, IsFinancialReport, PA_Report_ID) VALUES
    (501, 'Order', '<Section/>', 'N', 'N', 'N', NULL), (502, 'Order (document type)', '<Section/>', 'N', 'N', 'N', NULL),
    (503, 'Order list', '<Section/>', 'Y', 'N', 'N', NULL), (504, 'Balance', '<Section/>', 'N', 'N', 'Y', 7),
    (505, 'Partner orders', '<Section/>', 'N', 'N', 'N', NULL);
INSERT INTO AD_ReportTable (AD_ReportTable_ID, AD_ReportFormat_ID, AD_Table_ID, AD_Table_ID_1, AD_Column_ID) VALUES
    (5011, 501, 900, NULL, NULL), (5012, 501, 901, 900, 9012), (5013, 501, 902, 901, NULL),
    (5021, 502, 900, NULL, NULL), (5031, 503, 900, NULL, NULL), (5041, 504, 903, NULL, NULL),
    (5051, 505, 290, NULL, NULL), (5052, 505, 900, 290, 9004), (5053, 505, 901, 900, NULL);
INSERT INTO AD_ReportItem (AD_ReportItem_ID, AD_ReportTable_ID, AD_Column_ID, Name, SortNo, IsOrderBy, IsAscending) VALUES
    (50111, 5011, 9002, 'DocumentNo', 1, 'Y', 'Y'), (50112, 5011, 9004, 'C_BPartner_ID', 2, 'N', 'N'),
    (50113, 5011, 9007, 'GrandTotal', 3, 'N', 'N'), (50114, 5011, 9006, 'DocStatus', 4, 'N', 'N'),
    (50121, 5012, 9013, 'Line', 1, 'Y', 'Y'), (50122, 5012, 9014, 'Qty', 2, 'N', 'N'),
    (50131, 5013, 9023, 'Note', 1, 'N', 'N'),
    (50211, 5021, 9001, 'X_Order_ID', 1, 'N', 'N'), (50212, 5021, 9006, 'DocStatus', 2, 'N', 'N'),
    (50311, 5031, 9002, 'DocumentNo', 1, 'Y', 'N'), (50312, 5031, 9007, 'GrandTotal', 2, 'N', 'N'),
    (50411, 5041, 9031, 'Name', 1, 'N', 'N'),
    (50511, 5051, 2901, 'Name', 1, 'N', 'N'), (50521, 5052, 9002, 'DocumentNo', 1, 'N', 'N'), (50531, 5053, 9013, 'Line', 1, 'N', 'N');
INSERT INTO PA_ReportLine VALUES (71, 7, 20), (72, 7, 10), (81, 8, 10);
INSERT INTO T_Report (AD_PInstance_ID, PA_ReportLine_ID, Name, Col_0) VALUES
    (3031, 71, 'Liabilities', 40), (3031, 72, 'Assets', 100), (3099, 72, 'Other run', 1);
