-- Rebuilds every index of the object database; the data stays as it is.
REINDEX;
