-- Base tables of the QuaviZo databases that no code path creates (T-SQL, SQL Server).
-- Run once on an empty database, then updateDatabaseDefinitionSQL (both BraraLinLocalDatabase and
-- BraraLinEveryWhereDatabase) creates the other tables and adds the later columns, as on a real server.
-- Column order matters: the readers take most columns by position after SELECT *.
-- Databases: the local database uses all tables; the device-registration database uses Companies,
-- mainOptions, databaseVersion and Computers. The script may be run on both.

-- version is read as column 1 and written by updateDatabaseDefinitionSQL.
CREATE TABLE databaseVersion (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [version] INT
);

-- key1 (column 6) is added by updateDatabaseDefinitionSQL.
CREATE TABLE Companies (
    [companyID] INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(255),
    [password] NVARCHAR(255),
    [master_companyID] INT,
    [passwordforRegister] NVARCHAR(255),
    [key] NVARCHAR(MAX)
);

-- Read by column name only.
CREATE TABLE mainOptions (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [company_ID] INT,
    [braralinLocalDir] NVARCHAR(255),
    [bufVX1] INT,
    [bufVX2] INT,
    [bufVX3] INT,
    [bufVX4] INT,
    [bufVX5] INT,
    [bufVX6] INT,
    [bufVX7] INT,
    [bufVX8] INT,
    [bufVX9] INT,
    [bufVX10] INT,
    [bufVX11] INT,
    [bufVX12] INT,
    [bufVX13] INT,
    [bufVX14] INT,
    [bufVX15] INT,
    [bufVX16] INT,
    [bufVX17] INT,
    [bufVX18] INT,
    [bufVX19] INT,
    [bufVX20] INT,
    [bufVX21] INT,
    [bufVX22] INT,
    [bufVX23] INT,
    [bufVX24] INT,
    [bufVX25] INT,
    [bufVX26] INT,
    [bufVX27] INT,
    [bufVX28] INT,
    [bufVX29] INT,
    [bufVX30] INT,
    [bufSX1] NVARCHAR(255),
    [bufSX2] NVARCHAR(255),
    [bufSX3] NVARCHAR(255),
    [bufSX4] NVARCHAR(255),
    [bufSX5] NVARCHAR(255),
    [bufSX6] NVARCHAR(255),
    [bufSX7] NVARCHAR(255),
    [bufSX8] NVARCHAR(255),
    [bufSX9] NVARCHAR(255),
    [bufSX10] NVARCHAR(255),
    [bufSX11] NVARCHAR(255),
    [bufSX12] NVARCHAR(255),
    [bufSX13] NVARCHAR(255),
    [bufSX14] NVARCHAR(255),
    [bufSX15] NVARCHAR(255),
    [bufSX16] NVARCHAR(255),
    [bufSX17] NVARCHAR(255),
    [bufSX18] NVARCHAR(255),
    [bufSX19] NVARCHAR(255),
    [bufSX20] NVARCHAR(255),
    [bufSX21] NVARCHAR(255),
    [bufSX22] NVARCHAR(255),
    [bufSX23] NVARCHAR(255),
    [bufSX24] NVARCHAR(255),
    [bufSX25] NVARCHAR(255),
    [bufSX26] NVARCHAR(255),
    [bufSX27] NVARCHAR(255),
    [bufSX28] NVARCHAR(255),
    [bufSX29] NVARCHAR(255),
    [bufSX30] NVARCHAR(255),
    [bufMemo1] NVARCHAR(MAX),
    [bufMemo2] NVARCHAR(MAX)
);

-- Read by column name only.
CREATE TABLE usersOptions (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [userNum] INT,
    [bufVX1] INT,
    [bufVX2] INT,
    [bufVX3] INT,
    [bufVX4] INT,
    [bufVX5] INT,
    [bufVX6] INT,
    [bufVX7] INT,
    [bufVX8] INT,
    [bufVX9] INT,
    [bufVX10] INT,
    [bufVX11] INT,
    [bufVX12] INT,
    [bufVX13] INT,
    [bufVX14] INT,
    [bufVX15] INT,
    [bufVX16] INT,
    [bufVX17] INT,
    [bufVX18] INT,
    [bufVX19] INT,
    [bufVX20] INT,
    [bufVX21] INT,
    [bufVX22] INT,
    [bufVX23] INT,
    [bufVX24] INT,
    [bufVX25] INT,
    [bufVX26] INT,
    [bufVX27] INT,
    [bufVX28] INT,
    [bufVX29] INT,
    [bufVX30] INT,
    [bufSX1] NVARCHAR(255),
    [bufSX2] NVARCHAR(255),
    [bufSX3] NVARCHAR(255),
    [bufSX4] NVARCHAR(255),
    [bufSX5] NVARCHAR(255),
    [bufSX6] NVARCHAR(255),
    [bufSX7] NVARCHAR(255),
    [bufSX8] NVARCHAR(255),
    [bufSX9] NVARCHAR(255),
    [bufSX10] NVARCHAR(255),
    [bufSX11] NVARCHAR(255),
    [bufSX12] NVARCHAR(255),
    [bufSX13] NVARCHAR(255),
    [bufSX14] NVARCHAR(255),
    [bufSX15] NVARCHAR(255),
    [bufSX16] NVARCHAR(255),
    [bufSX17] NVARCHAR(255),
    [bufSX18] NVARCHAR(255),
    [bufSX19] NVARCHAR(255),
    [bufSX20] NVARCHAR(255),
    [bufSX21] NVARCHAR(255),
    [bufSX22] NVARCHAR(255),
    [bufSX23] NVARCHAR(255),
    [bufSX24] NVARCHAR(255),
    [bufSX25] NVARCHAR(255),
    [bufSX26] NVARCHAR(255),
    [bufSX27] NVARCHAR(255),
    [bufSX28] NVARCHAR(255),
    [bufSX29] NVARCHAR(255),
    [bufSX30] NVARCHAR(255),
    [bufMemo1] NVARCHAR(MAX),
    [bufMemo2] NVARCHAR(MAX)
);

-- Columns 13 (flag) to 33 (bookingConfigurationNum) are added, in reading order, by updateDatabaseDefinitionSQL.
CREATE TABLE users (
    [Compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [Name] NVARCHAR(255),
    [Password] NVARCHAR(255),
    [Groupe] INT,
    [email] NVARCHAR(255),
    [info] NVARCHAR(MAX),
    [company_ID] INT,
    [startingLevel] INT,
    [rightString] NVARCHAR(MAX),
    [startingLevelDesigns] INT,
    [startingLevelVideos] INT,
    [startingLevelGroups] INT,
    [startingLevelTemplates] INT
);

-- Rights are read as BIT from column 4 on, up to the first NULL.
CREATE TABLE usersgroups (
    [Compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [name] NVARCHAR(255),
    [description] NVARCHAR(255),
    [log] INT,
    [right1] BIT,
    [right2] BIT,
    [right3] BIT,
    [right4] BIT,
    [right5] BIT,
    [right6] BIT,
    [right7] BIT,
    [right8] BIT,
    [right9] BIT,
    [right10] BIT,
    [right11] BIT,
    [right12] BIT,
    [right13] BIT,
    [right14] BIT,
    [right15] BIT,
    [right16] BIT,
    [right17] BIT,
    [right18] BIT,
    [right19] BIT,
    [right20] BIT,
    [right21] BIT,
    [right22] BIT,
    [right23] BIT,
    [right24] BIT,
    [right25] BIT,
    [right26] BIT,
    [right27] BIT,
    [right28] BIT,
    [right29] BIT,
    [right30] BIT,
    [right31] BIT,
    [right32] BIT,
    [right33] BIT,
    [right34] BIT,
    [right35] BIT,
    [right36] BIT,
    [right37] BIT,
    [right38] BIT,
    [right39] BIT
);

-- Only emptied by the code (DELETE FROM usersLog).
CREATE TABLE usersLog (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY
);

-- encoded (20) and masterLevel (21) are added by updateDatabaseDefinitionSQL.
CREATE TABLE MediaItems (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [type] INT,
    [level] INT,
    [name] NVARCHAR(255),
    [dirType] INT,
    [title] NVARCHAR(255),
    [description] NVARCHAR(MAX),
    [subtype] NVARCHAR(255),
    [sizex] INT,
    [sizey] INT,
    [lastModified] DATETIME,
    [company_ID] INT,
    [flag] BIT,
    [Duration] INT,
    [paramSEI] NVARCHAR(MAX),
    [condSEI] NVARCHAR(MAX),
    [descriptionRTF] NVARCHAR(MAX),
    [typeIDRens] INT,
    [realName] NVARCHAR(255),
    [created] DATETIME
);

-- user (23) is added by updateDatabaseDefinitionSQL.
CREATE TABLE jobs (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [typeJob] INT,
    [doneJob] INT,
    [errorJob] NVARCHAR(MAX),
    [numID] INT,
    [creationDate] DATETIME,
    [effectiveDate] DATETIME,
    [s1] NVARCHAR(255),
    [s2] NVARCHAR(255),
    [s3] NVARCHAR(255),
    [s4] NVARCHAR(255),
    [s5] NVARCHAR(255),
    [s6] NVARCHAR(255),
    [s7] NVARCHAR(255),
    [s8] NVARCHAR(255),
    [v1] INT,
    [v2] INT,
    [v3] INT,
    [v4] INT,
    [v5] INT,
    [v6] INT,
    [v7] INT,
    [v8] INT
);

CREATE TABLE Schedules (
    [CompteurS] INT IDENTITY(1,1) PRIMARY KEY,
    [SName] NVARCHAR(255),
    [SDay] DATETIME,
    [SDefaultSchedule] INT,
    [SType] INT,
    [SDValid] DATETIME,
    [SLevel] INT
);

CREATE TABLE ScheduleElements (
    [CompteurSE] INT IDENTITY(1,1) PRIMARY KEY,
    [SEName] NVARCHAR(255),
    [StartTime] DATETIME,
    [EndTime] DATETIME,
    [ScheduleID] INT,
    [paramSE] NVARCHAR(MAX)
);

-- SEID < 0 is a group id.
CREATE TABLE ScheduleElementItems (
    [CompteurSEI] INT IDENTITY(1,1) PRIMARY KEY,
    [SEID] INT,
    [MediaItemID] INT,
    [typeSEI] INT,
    [order1] INT,
    [condSEI] NVARCHAR(MAX),
    [duration] INT,
    [paramSEI] NVARCHAR(MAX)
);

-- ParamSL1 (6) and masterLevel (7) are added by updateDatabaseDefinitionSQL.
CREATE TABLE ScheduleLevels (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [level] INT,
    [name] NVARCHAR(255),
    [description] NVARCHAR(255),
    [company_ID] INT,
    [paramSL] NVARCHAR(MAX)
);

CREATE TABLE ScheduleGroups (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [level] INT,
    [name] NVARCHAR(50),
    [company_ID] INT,
    [dirType] INT,
    [Duration] INT,
    [title] NVARCHAR(255),
    [description] NVARCHAR(255),
    [paramSEI] NVARCHAR(MAX),
    [condSEI] NVARCHAR(MAX)
);

CREATE TABLE RensCategory (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [catNum] INT,
    [catName] NVARCHAR(50),
    [catOrder] INT,
    [catColor] INT,
    [bufVX0] INT,
    [bufVX1] INT,
    [bufVX2] INT,
    [bufVX3] INT,
    [bufVX4] INT,
    [bufVX5] INT,
    [bufVX6] INT,
    [bufVX7] INT,
    [bufVX8] INT,
    [bufVX9] INT,
    [bufVS0] NVARCHAR(255),
    [bufVS1] NVARCHAR(255),
    [bufVS2] NVARCHAR(255),
    [bufVS3] NVARCHAR(255),
    [bufVS4] NVARCHAR(255),
    [bufVS5] NVARCHAR(255),
    [bufVS6] NVARCHAR(255),
    [bufVS7] NVARCHAR(255),
    [bufVS8] NVARCHAR(255),
    [bufVS9] NVARCHAR(255)
);

CREATE TABLE RensFields (
    [CompteurNomsChamps] INT IDENTITY(1,1) PRIMARY KEY,
    [typeChamp] INT,
    [ordreChamp] INT,
    [descriptionChamp] NVARCHAR(255),
    [nomChamp] NVARCHAR(255),
    [recherche] INT,
    [dupliquer] INT,
    [typeCategorieID] INT,
    [format] INT,
    [paramSEI] NVARCHAR(MAX)
);

CREATE TABLE RensListeDef (
    [CompteurLRD] INT IDENTITY(1,1) PRIMARY KEY,
    [numeroListe] INT,
    [type] INT,
    [classement] INT,
    [designation] NVARCHAR(255),
    [defaultValue] INT
);

CREATE TABLE RensListeTable (
    [CompteurLR] INT IDENTITY(1,1) PRIMARY KEY,
    [numeroListe] INT,
    [ordre] INT,
    [Nom] NVARCHAR(255)
);

CREATE TABLE RensString (
    [CompteurRens] INT IDENTITY(1,1) PRIMARY KEY,
    [numID] INT,
    [numeroChamp] INT,
    [datas] NVARCHAR(255)
);

CREATE TABLE RensNum (
    [CompteurRensNum] INT IDENTITY(1,1) PRIMARY KEY,
    [numID] INT,
    [numeroChamp] INT,
    [val] INT
);

CREATE TABLE RensDate (
    [CompteurRensDate] INT IDENTITY(1,1) PRIMARY KEY,
    [numID] INT,
    [numeroChamp] INT,
    [val] DATETIME
);

CREATE TABLE RensMemo (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [numID] INT,
    [numeroChamp] INT,
    [val] NVARCHAR(MAX)
);

CREATE TABLE Journal (
    [IDMachine] INT IDENTITY(1,1) PRIMARY KEY,
    [user] NVARCHAR(255),
    [connexionDate] DATETIME,
    [exitDate] DATETIME,
    [param] NVARCHAR(255),
    [val] INT
);

CREATE TABLE JournalModif (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [IDMachine] INT,
    [type] INT,
    [numID] INT,
    [lockDate] DATETIME,
    [unlockDate] DATETIME,
    [done] INT,
    [user] NVARCHAR(255)
);

CREATE TABLE IPTVChannels (
    [compteur] INT IDENTITY(1,1) PRIMARY KEY,
    [number] INT,
    [name] NVARCHAR(255),
    [logo] NVARCHAR(255)
);

-- Read by the device-registration database (BraraLinEveryWhereDatabase).
CREATE TABLE Computers (
    [counterID] INT IDENTITY(1,1) PRIMARY KEY,
    [PCName] NVARCHAR(255),
    [machineCode] NVARCHAR(255),
    [type] INT,
    [company_ID] INT,
    [Description] NVARCHAR(255),
    [MaintenanceType] INT,
    [MaintenanceLogin] NVARCHAR(255),
    [MaintenancePassword] NVARCHAR(255),
    [MaintenanceName] NVARCHAR(255),
    [S1] NVARCHAR(255),
    [S2] NVARCHAR(255),
    [S3] NVARCHAR(255),
    [S4] NVARCHAR(255),
    [S5] NVARCHAR(255),
    [S6] NVARCHAR(255),
    [Level] INT
);
