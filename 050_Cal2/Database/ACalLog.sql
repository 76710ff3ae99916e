-- The stand-alone edition's factory log database, Database\ACalLog.sl3 beside the program, which
-- ACalStandaloneDbService.Initialize and the database manager copy beside the user's Cal2.sl3.
-- ACalLog.sl3 is built from this file (python3: sqlite3.connect('ACalLog.sl3').executescript(...)).
-- Cal2Context opens it for the system log (CreateSystemLogDbInstance, CreateSharedSystemLogDbInstance),
-- which reads and writes only SystemLogs: this is that table of Cal2.sql.
-- Made from Cal2Context's own Entity Framework model (158_Cal2DataAccess: its DbSets and the
-- EntityTypeConfiguration maps of OnModelCreating): the store model that
-- System.Data.Entity.Infrastructure.EdmxWriter.WriteEdmx writes for a Cal2Context on a SQLite file,
-- one CREATE TABLE per entity set (table name, columns with the model's type, length and
-- nullability, key, identity key, and the foreign keys of the model's associations). Nothing is
-- added to the model; its index annotations are left out. The model's views (the *View entity sets)
-- are mapped to tables of those names, and are made so here.

CREATE TABLE "SystemLog" (
    "ID" nvarchar(128) NOT NULL,
    "ClientIPAddress" nvarchar,
    "MacAddress" nvarchar,
    "ClientID" nvarchar,
    "ComputerName" nvarchar,
    "LoginUserName" nvarchar,
    "LogSource" nvarchar,
    "LogType" nvarchar,
    "LogSubType" nvarchar,
    "OperationType" nvarchar,
    "LogContent" nvarchar,
    "CreateDate" datetime NOT NULL,
    "CultureID" nvarchar,
    PRIMARY KEY ("ID")
);
