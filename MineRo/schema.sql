-- PostgreSQL tables and columns that the code's SQL reads.

CREATE TABLE IF NOT EXISTS AD_Language (
    AD_Language VARCHAR(6) PRIMARY KEY,
    IsBaseLanguage CHAR(1)
);

CREATE TABLE IF NOT EXISTS AD_Message (
    AD_Message_ID INTEGER PRIMARY KEY,
    Value VARCHAR(255),
    MsgText VARCHAR(2000),
    IsActive CHAR(1) DEFAULT 'Y'
);

CREATE TABLE IF NOT EXISTS AD_Message_Trl (
    AD_Message_ID INTEGER,
    AD_Language VARCHAR(6),
    MsgText VARCHAR(2000),
    PRIMARY KEY (AD_Message_ID, AD_Language)
);

CREATE TABLE IF NOT EXISTS AD_Role (
    AD_Role_ID INTEGER PRIMARY KEY,
    AD_Client_ID INTEGER,
    IsAccessAllOrgs CHAR(1)
);

CREATE TABLE IF NOT EXISTS AD_Role_OrgAccess (
    AD_Role_ID INTEGER,
    AD_Org_ID INTEGER,
    IsActive CHAR(1) DEFAULT 'Y',
    PRIMARY KEY (AD_Role_ID, AD_Org_ID)
);

CREATE TABLE IF NOT EXISTS AD_OrgInfo (
    AD_Org_ID INTEGER PRIMARY KEY,
    Logo BYTEA
);

CREATE TABLE IF NOT EXISTS AD_Table (
    AD_Table_ID INTEGER PRIMARY KEY,
    TableName VARCHAR(40),
    IsActive CHAR(1) DEFAULT 'Y'
);

CREATE TABLE IF NOT EXISTS AD_Column (
    AD_Column_ID INTEGER PRIMARY KEY,
    AD_Table_ID INTEGER,
    ColumnName VARCHAR(30),
    AD_Reference_ID INTEGER,
    AD_Reference_Value_ID INTEGER,
    IsMandatory CHAR(1),
    IsParent CHAR(1),
    IsIdentifier CHAR(1),
    IsTranslated CHAR(1),
    SeqNo INTEGER,
    ColumnSQL VARCHAR(2000)
);

CREATE TABLE IF NOT EXISTS AD_Ref_Table (
    AD_Reference_ID INTEGER PRIMARY KEY,
    AD_Table_ID INTEGER,
    Column_Key_ID INTEGER,
    Column_Display_ID INTEGER,
    IsValueDisplayed CHAR(1),
    IsActive CHAR(1) DEFAULT 'Y'
);

CREATE TABLE IF NOT EXISTS AD_Ref_List (
    AD_Ref_List_ID INTEGER PRIMARY KEY,
    AD_Reference_ID INTEGER,
    Value VARCHAR(60),
    Name VARCHAR(60)
);

CREATE TABLE IF NOT EXISTS AD_Ref_List_Trl (
    AD_Ref_List_ID INTEGER,
    AD_Language VARCHAR(6),
    Name VARCHAR(60),
    PRIMARY KEY (AD_Ref_List_ID, AD_Language)
);

CREATE TABLE IF NOT EXISTS C_DocType (
    C_DocType_ID INTEGER PRIMARY KEY,
    AD_ReportFormat_ID INTEGER
);

CREATE TABLE IF NOT EXISTS AD_Process (
    AD_Process_ID INTEGER PRIMARY KEY,
    Name VARCHAR(60),
    ProcedureName VARCHAR(60),
    Classname VARCHAR(255),
    ReportPath VARCHAR(2000),
    SqlQuery TEXT,
    IncludeImage CHAR(1),
    ImageField VARCHAR(255),
    ImagePathField VARCHAR(255),
    IsReport CHAR(1),
    IsDirectPrint CHAR(1),
    IsServerProcess CHAR(1),
    AD_ReportFormat_ID INTEGER,
    AD_Workflow_ID INTEGER,
    Statistic_Count INTEGER,
    Statistic_Seconds INTEGER,
    IsActive CHAR(1) DEFAULT 'Y'
);

CREATE TABLE IF NOT EXISTS AD_Process_Para (
    AD_Process_ID INTEGER,
    ColumnName VARCHAR(30),
    Name VARCHAR(60),
    AD_Reference_ID INTEGER,
    AD_Reference_Value_ID INTEGER,
    IsRange CHAR(1),
    PRIMARY KEY (AD_Process_ID, ColumnName)
);

CREATE TABLE IF NOT EXISTS AD_PInstance (
    AD_PInstance_ID INTEGER PRIMARY KEY,
    AD_Process_ID INTEGER,
    Record_ID INTEGER
);

CREATE TABLE IF NOT EXISTS AD_PInstance_Para (
    AD_PInstance_ID INTEGER,
    SeqNo INTEGER,
    ParameterName VARCHAR(60),
    P_String VARCHAR(255),
    P_String_To VARCHAR(255),
    P_Number NUMERIC,
    P_Number_To NUMERIC,
    P_Date TIMESTAMP,
    P_Date_To TIMESTAMP,
    Info VARCHAR(255),
    Info_To VARCHAR(255),
    PRIMARY KEY (AD_PInstance_ID, SeqNo)
);

CREATE TABLE IF NOT EXISTS AD_ReportFormat (
    AD_ReportFormat_ID INTEGER PRIMARY KEY,
    Name VARCHAR(60),
    AD_ReportTemplate TEXT,
    AD_ShowGridFormat CHAR(1),
    AD_ShowParameter CHAR(1),
    IsFinancialReport CHAR(1),
    PA_Report_ID INTEGER
);

CREATE TABLE IF NOT EXISTS AD_ReportTable (
    AD_ReportTable_ID INTEGER PRIMARY KEY,
    AD_ReportFormat_ID INTEGER,
    AD_Table_ID INTEGER,
    AD_Table_ID_1 INTEGER,
    AD_Column_ID INTEGER,
    AD_InvoiceFormat CHAR(1),
    IsActive CHAR(1) DEFAULT 'Y'
);

CREATE TABLE IF NOT EXISTS AD_ReportItem (
    AD_ReportItem_ID INTEGER,
    AD_ReportTable_ID INTEGER,
    AD_Column_ID INTEGER,
    Name VARCHAR(60),
    PrintText VARCHAR(2000),
    SortNo INTEGER,
    IsOrderBy CHAR(1),
    IsAscending CHAR(1),
    IsGroupBy CHAR(1),
    ShowAsHeader CHAR(1),
    MoveToNextColumn CHAR(1),
    DoNotRepeat CHAR(1),
    FormatType CHAR(1),
    IsSummarized CHAR(1),
    IsCounted CHAR(1),
    IsAveraged CHAR(1),
    IsMinCalc CHAR(1),
    IsMaxCalc CHAR(1),
    IsVariance CHAR(1),
    IsDeviationCalc CHAR(1),
    IsActive CHAR(1) DEFAULT 'Y'
);

CREATE TABLE IF NOT EXISTS AD_ReportItem_Trl (
    AD_ReportItem_ID INTEGER,
    AD_Language VARCHAR(6),
    PrintText VARCHAR(2000)
);

-- Financial report rows read by PelteZa.Classes.FinancialReportCtl: one row per report line (and detail) of a run.
CREATE TABLE IF NOT EXISTS T_Report (
    AD_PInstance_ID INTEGER,
    PA_ReportLine_ID INTEGER,
    Name VARCHAR(60),
    Description VARCHAR(255),
    Col_0 NUMERIC,
    Col_1 NUMERIC,
    Col_2 NUMERIC,
    Col_3 NUMERIC
);

CREATE TABLE IF NOT EXISTS PA_ReportLine (
    PA_ReportLine_ID INTEGER PRIMARY KEY,
    PA_Report_ID INTEGER,
    SeqNo INTEGER
);

-- The code's SQL compares Upper(column) with a text for parameter columns of any type (Upper(C_BPartner_ID) = Upper('5')):
-- PostgreSQL has Upper for text only, so numbers get one too.
CREATE OR REPLACE FUNCTION Upper(NUMERIC) RETURNS TEXT AS 'SELECT $1::TEXT' LANGUAGE SQL IMMUTABLE;
