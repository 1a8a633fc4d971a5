-- The object database: one table per mapped class in Objects/, columns as mapped there.
CREATE TABLE VersionDb (
    VersionId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    VersionName TEXT,
    CreatedDate DATETIME
);

CREATE TABLE ObjectDb (
    ObjectId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Uuid TEXT,
    Name TEXT,
    CreatedDate DATETIME,
    LastEditDate DATETIME
);
CREATE INDEX IX_ObjectDb_Uuid ON ObjectDb (Uuid);

CREATE TABLE EntryDb (
    EntryId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ObjectId UNIQUEIDENTIFIER,
    KeyName TEXT,
    Value TEXT,
    Type TEXT,
    ComponentType TEXT
);
CREATE INDEX IX_EntryDb_ObjectId ON EntryDb (ObjectId);

CREATE TABLE ComponentDb (
    ComponentId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name TEXT,
    ObjectId UNIQUEIDENTIFIER
);
CREATE INDEX IX_ComponentDb_ObjectId ON ComponentDb (ObjectId);
CREATE INDEX IX_ComponentDb_Name ON ComponentDb (Name);

CREATE TABLE MetaDataDb (
    MetaDataId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name TEXT,
    Type TEXT,
    ObjectId UNIQUEIDENTIFIER
);
CREATE INDEX IX_MetaDataDb_ObjectId ON MetaDataDb (ObjectId);

CREATE TABLE ResourceDb (
    ResourceID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name TEXT,
    Path TEXT,
    Type TEXT,
    ObjectId UNIQUEIDENTIFIER
);
CREATE INDEX IX_ResourceDb_ObjectId ON ResourceDb (ObjectId);

CREATE TABLE LocalizationDb (
    LocalizationId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Ref TEXT,
    Lang TEXT,
    Phrase TEXT,
    ObjectId UNIQUEIDENTIFIER
);
CREATE INDEX IX_LocalizationDb_ObjectId ON LocalizationDb (ObjectId);
CREATE INDEX IX_LocalizationDb_Lang_Ref ON LocalizationDb (Lang, Ref);

CREATE TABLE ImagesDb (
    ImageId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Lang TEXT,
    Small TEXT,
    Large TEXT,
    Maker TEXT,
    ObjectId UNIQUEIDENTIFIER
);
CREATE INDEX IX_ImagesDb_ObjectId ON ImagesDb (ObjectId);

CREATE TABLE HomeObjectFile (
    FullName TEXT NOT NULL PRIMARY KEY,
    LastWriteTime DATETIME,
    ObjectId UNIQUEIDENTIFIER
);
CREATE INDEX IX_HomeObjectFile_ObjectId ON HomeObjectFile (ObjectId);

CREATE TABLE Labels (
    LabelId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name TEXT,
    Color TEXT,
    CreatedBy DATETIME,
    CreatedDate DATETIME,
    LastEditDate DATETIME
);

CREATE TABLE ObjectLabels (
    LabelId UNIQUEIDENTIFIER NOT NULL,
    ObjectId UNIQUEIDENTIFIER NOT NULL
);
CREATE INDEX IX_ObjectLabels_LabelId ON ObjectLabels (LabelId);
