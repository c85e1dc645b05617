-- Replacement of the company's SQL Server database: its schema in PostgreSQL, applied by start.sh on every start.
-- Names are unquoted, so PostgreSQL folds them to lower case and the app's T-SQL finds them in any case.
-- Empty values follow SQL Server's habit: Guid.Empty, 0, '' and 1 January 1900 instead of NULL.

CREATE SCHEMA IF NOT EXISTS dbo;

-- T-SQL's getdate(): the server's local time.
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE AS $$ SELECT localtimestamp $$;

-- Lookup tables: the columns of TableObject and its subclasses.
CREATE TABLE IF NOT EXISTS Collaborators (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Seazons (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0,
    Collaborator uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000'
);

CREATE TABLE IF NOT EXISTS Categories (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0,
    CategoryType integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Qualities (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Colors (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Sizes (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Shelves (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Services (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0,
    ServiceType integer NOT NULL DEFAULT 0
);

-- The Guid.Empty row of each lookup table, as the local database keeps it, so that the
-- synchronisation screen finds equal counts once the server's rows are copied.
INSERT INTO Collaborators (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αποθήκη') ON CONFLICT DO NOTHING;
INSERT INTO Seazons (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστη') ON CONFLICT DO NOTHING;
INSERT INTO Categories (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστη') ON CONFLICT DO NOTHING;
INSERT INTO Qualities (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστη') ON CONFLICT DO NOTHING;
INSERT INTO Colors (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστο') ON CONFLICT DO NOTHING;
INSERT INTO Sizes (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστο') ON CONFLICT DO NOTHING;
INSERT INTO Shelves (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστη') ON CONFLICT DO NOTHING;
INSERT INTO Services (OID, CODE, DESCRIPTION) VALUES ('00000000-0000-0000-0000-000000000000', '000', 'Αγνωστη') ON CONFLICT DO NOTHING;

-- The carpets: the columns of ScannedCarpets.
CREATE TABLE IF NOT EXISTS ScannedCarpets (
    OID bigint PRIMARY KEY,
    Category uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Quality uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Color uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Size uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Length numeric NOT NULL DEFAULT 0,
    Width numeric NOT NULL DEFAULT 0,
    Shelf uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Finalized boolean NOT NULL DEFAULT false,
    Remark1 text NOT NULL DEFAULT '',
    Remark2 text NOT NULL DEFAULT '',
    InputMethod smallint NOT NULL DEFAULT 0,
    InputUnit smallint NOT NULL DEFAULT 0,
    TopBorderService uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    BottomBorderService uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    LeftBorderService uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    RightBorderService uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    MainService uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    OtherServices uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Packed timestamp NOT NULL DEFAULT '1900-01-01',
    Placed timestamp NOT NULL DEFAULT '1900-01-01',
    CheckIn timestamp NOT NULL DEFAULT '1900-01-01',
    CheckOut timestamp NOT NULL DEFAULT '1900-01-01',
    RepairOut timestamp NOT NULL DEFAULT '1900-01-01',
    RepairIn timestamp NOT NULL DEFAULT '1900-01-01',
    Shaked timestamp NOT NULL DEFAULT '1900-01-01',
    Washed timestamp NOT NULL DEFAULT '1900-01-01',
    Spreaded timestamp NOT NULL DEFAULT '1900-01-01',
    Loaded boolean NOT NULL DEFAULT false,
    DocuIn integer NOT NULL DEFAULT 0,
    Created timestamp NOT NULL DEFAULT '1900-01-01',
    Updated timestamp NOT NULL DEFAULT '1900-01-01'
);

-- Customers and their order lines: the parent record of each carpet (same OID), with what the
-- customer declared at intake. ParentDataMissing and Label read them.
CREATE TABLE IF NOT EXISTS Customers (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Address text NOT NULL DEFAULT '',
    Phone text NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS OrderItems (
    OID bigint PRIMARY KEY,
    Customer uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Category uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000',
    Length numeric NOT NULL DEFAULT 0,
    Width numeric NOT NULL DEFAULT 0
);

-- Routes (a truck's round), shipments (a route on a day) and the carpets each shipment carries.
CREATE TABLE IF NOT EXISTS Routes (
    OID uuid PRIMARY KEY,
    CODE text NOT NULL DEFAULT '',
    DESCRIPTION text NOT NULL DEFAULT '',
    Sort smallint NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Shipments (
    OID uuid PRIMARY KEY,
    Day timestamp NOT NULL,
    Route uuid NOT NULL REFERENCES Routes (OID)
);

CREATE TABLE IF NOT EXISTS ShipmentCarpets (
    Shipment uuid NOT NULL REFERENCES Shipments (OID) ON DELETE CASCADE,
    Carpet bigint NOT NULL,
    PRIMARY KEY (Shipment, Carpet)
);

-- Dispatches made on loading (SqlServerHelper.ExportNow): which carpet left which shelf, and when.
CREATE TABLE IF NOT EXISTS Dispatches (
    Carpet bigint NOT NULL,
    Shelf uuid NOT NULL,
    Day timestamp NOT NULL DEFAULT localtimestamp
);

-- The carpets of shipment @OID on day @DAY, with the columns that Fragments/Shipment.cs reads.
CREATE OR REPLACE FUNCTION dbo.ShipmentItems(p_oid uuid, p_day timestamp)
RETURNS TABLE (OID bigint, Width numeric, Length numeric, DocuIn integer, CheckIn timestamp,
               CheckOut timestamp, Shelf uuid, Categorie uuid, Packed timestamp, Placed timestamp)
LANGUAGE sql STABLE AS $$
    SELECT c.OID, c.Width, c.Length, c.DocuIn, c.CheckIn, c.CheckOut, c.Shelf, c.Category, c.Packed, c.Placed
    FROM public.ShipmentCarpets i
    JOIN public.Shipments s ON s.OID = i.Shipment
    JOIN public.ScannedCarpets c ON c.OID = i.Carpet
    WHERE s.OID = p_oid AND s.Day::date = p_day::date
    ORDER BY c.OID
$$;
