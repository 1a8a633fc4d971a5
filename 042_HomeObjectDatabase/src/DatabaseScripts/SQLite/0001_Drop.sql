-- Removes every table of the object database (their indexes go with them).
DROP TABLE IF EXISTS ObjectLabels;
DROP TABLE IF EXISTS Labels;
DROP TABLE IF EXISTS HomeObjectFile;
DROP TABLE IF EXISTS ImagesDb;
DROP TABLE IF EXISTS LocalizationDb;
DROP TABLE IF EXISTS ResourceDb;
DROP TABLE IF EXISTS MetaDataDb;
DROP TABLE IF EXISTS ComponentDb;
DROP TABLE IF EXISTS EntryDb;
DROP TABLE IF EXISTS ObjectDb;
DROP TABLE IF EXISTS VersionDb;
