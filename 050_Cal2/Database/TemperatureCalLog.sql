-- The stand-alone edition's factory temperature calibration log, Database\TemperatureCalLog.sl3
-- beside the program, which ACalStandaloneDbService.Initialize copies to the user's CalibrationLogs
-- folder. TemperatureCalLog.sl3 is built from this file (python3:
-- sqlite3.connect('TemperatureCalLog.sl3').executescript(...)). Cal2Context opens it through
-- CreateTemperatureCalLogDbInstance, which reads and writes only TemperatureTaskLogHeaderDatas and
-- TemperatureTaskLogProcessInfos: these are those tables of Cal2.sql.
-- Made from Cal2Context's own Entity Framework model (158_Cal2DataAccess: its DbSets and the
-- EntityTypeConfiguration maps of OnModelCreating): the store model that
-- System.Data.Entity.Infrastructure.EdmxWriter.WriteEdmx writes for a Cal2Context on a SQLite file,
-- one CREATE TABLE per entity set (table name, columns with the model's type, length and
-- nullability, key, identity key, and the foreign keys of the model's associations). Nothing is
-- added to the model; its index annotations are left out. The model's views (the *View entity sets)
-- are mapped to tables of those names, and are made so here.

CREATE TABLE "TemperatureTaskLogData" (
    "ID" nvarchar(128) NOT NULL,
    "TaskID" nvarchar,
    "TaskName" nvarchar,
    "UUTClassID" integer NOT NULL,
    "UUTTypeID" integer NOT NULL,
    "UUTConfigurationID" nvarchar,
    "CreateDate" datetime NOT NULL,
    "UpdateDate" datetime NOT NULL,
    "UUTCount" int NOT NULL,
    "SetPointInfo" nvarchar,
    PRIMARY KEY ("ID")
);

CREATE TABLE "TempTaskProcessInfo" (
    "ID" nvarchar(128) NOT NULL,
    "LogID" nvarchar,
    "LogTime" datetime NOT NULL,
    "CurrentSetPoint" float NOT NULL,
    "TemperatureUnit" nvarchar,
    "TaskStatus" nvarchar,
    "Description" nvarchar,
    "InfoTypeID" tinyint,
    "IsAsc" bit NOT NULL,
    "GroupIndex" int NOT NULL,
    "CycleIndex" int NOT NULL,
    "Message" nvarchar,
    "OriginalElectricalSignalValue" float,
    "CJCValue" float,
    "ElectricalSignalValue" float,
    "TemperatureValue" float,
    "ElectricalUnit" nvarchar,
    "ChannelName" nvarchar,
    "PanelName" nvarchar,
    "ErrorInfo" nvarchar,
    "Details" nvarchar,
    "CommContent" nvarchar,
    "TemperatureControllerPV" float,
    "StandardTemperature" float,
    PRIMARY KEY ("ID")
);
