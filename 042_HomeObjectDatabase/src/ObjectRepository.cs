/*
 * Manages a SQLite file named object.db that holds objects with their components, entries,
 * metadata, resources, localizations, images, labels, file records and a version row. The
 * constructor resolves the connection string from embedded ORM settings, and the first constructed
 * instance also starts Castle ActiveRecord for the mapped types while muting log4net. Two access
 * paths share that connection string: ActiveRecord criteria queries for reads, counts and
 * single-row writes, and raw SQLiteCommand batches for bulk insert, bulk delete and the embedded
 * drop, create and reindex scripts. Most searches collect matching ObjectId or Uuid values from
 * one or more tables, remove duplicates, then load ObjectDb rows in pages of 200 through
 * FindByObjectsIds. A database file must exist before queries run; InitalizeDatabase or
 * EnsureDatabase creates it, and most Find methods call EnsureDatabase first.
 */
namespace Home.Object.Database
{
    using Castle.ActiveRecord;
    using Castle.ActiveRecord.Framework;
    using Castle.ActiveRecord.Framework.Config;
    using Castle.Core.Configuration;
    using Home.Core.Embedded;
    using Home.Object.Database.Objects;
    using log4net.Repository.Hierarchy;
    using NHibernate.Criterion;
    using NHibernate.Transform;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Xml.Serialization;

    /// <summary>
    /// Instances differ only by folder. ORM state is process-wide, set up by ActiveRecordStarter
    /// and tracked by the static flag. Each instance's raw SQL uses its own connection string,
    /// while ActiveRecord queries use whichever configuration was initialized first.
    /// </summary>
    public class ObjectRepository
    {
        // CONST COLUMNS
        private const string ms_configFileName = "Config.xml";
        /// <summary>
        /// File name joined onto the folder passed to the constructor to form the database path.
        /// </summary>
        private const string ms_databaseName = "object.db";
        /// <summary>
        /// Key of the ORM setting whose value is treated as a format string; the constructor
        /// substitutes the database path into its {0} placeholder.
        /// </summary>
        private const string ms_ormConnectionStringKeyName = "connection.connection_string";

        // SQL SCRIPT METHODS
        private const string ms_sqlDrop = "Home.Object.Database.DatabaseScripts.SQLite.0001_Drop.sql";
        /// <summary>
        /// Manifest resource names of the drop, create and reindex scripts used by
        /// WipeAndCreateCleanDatabase and ReIndex; the assembly must embed the scripts under
        /// exactly these names.
        /// </summary>
        private const string ms_sqlCreate = "Home.Object.Database.DatabaseScripts.SQLite.0002_Create.sql";
        private const string ms_sqlReindex = "Home.Object.Database.DatabaseScripts.SQLite.0003_Reindex.sql";

        // Configuration for ORM
        private const string ms_databaseConfig = "Home.Object.Database.DatabaseConfig.xml";

        /// <summary>
        /// Static, so every instance shares it. It becomes true after the first successful
        /// ActiveRecordStarter.Initialize, and later instances skip initialization and reuse that
        /// ORM configuration.
        /// </summary>
        private static bool m_ormInitalized = false;
        /// <summary>
        /// Version name that the database must hold a VersionDb row for. InitalizeDatabase wipes
        /// any database lacking it, and CreateDatabaseVersion writes it after a wipe.
        /// </summary>
        private string m_requiredDatabaseVersion = "1.40.9";
        /// <summary>
        /// Full path to object.db. The constructor uses it to build the connection string, and
        /// DatabaseFileExistsOnDisk checks it.
        /// </summary>
        private string m_databaseLocation;
        /// <summary>
        /// Assigned only in the constructor, so raw SQLite commands always use the path resolved
        /// there. It stays null with the parameterless constructor or when the embedded settings
        /// have no connection string key.
        /// </summary>
        private readonly string m_databaseConnectionString;
        /// <summary>
        /// WipeAndCreateCleanDatabase sets this to true, and nothing in this class sets it back to
        /// false. It therefore tells callers whether this instance ever dropped and recreated the
        /// schema, unless a caller resets it through the setter.
        /// </summary>
        private bool m_isBlankDatabase;

        public bool IsBlankDatabase
        {
            get { return m_isBlankDatabase;  }
            set { m_isBlankDatabase = value; }
        }

        /// <summary>
        /// Leaves every field at its default: no ORM setup, no database location and a null
        /// connection string.
        /// </summary>
        public ObjectRepository()
        { }

        /// <summary>
        /// Creates the folder if needed, rewrites the embedded ActiveRecord settings so the
        /// connection string points at this folder's object.db, and initializes the ORM on the
        /// first call in the process.
        /// </summary>
        public ObjectRepository(string objectFolder)
        {
            if (!Directory.Exists(objectFolder))
            {
                Directory.CreateDirectory(objectFolder);
            }

            m_databaseLocation = Path.Combine(objectFolder, ms_databaseName);

            // The ORM settings XML comes from this assembly's embedded resources, not from a file
            // on disk.
            string configFile = EmbeddedHelper.ReadEmbeddedContents(
                Assembly.GetExecutingAssembly(),
                ms_databaseConfig);

            // Convert config File into memory stream
            byte[] bytes = ASCIIEncoding.ASCII.GetBytes(configFile);
            // ASCII encoding replaces any non-ASCII character in the XML with '?', so the embedded
            // settings have to stay ASCII-only to be read back as written.
            MemoryStream memStream = new MemoryStream(bytes);

            XmlConfigurationSource config = new XmlConfigurationSource(memStream);
            // Settings registered for ActiveRecordBase in the XML; each child is one name/value
            // pair.
            IConfiguration activeRecordConfig = config.GetConfiguration(typeof(ActiveRecordBase));

            Dictionary<string, string> newConfig = new Dictionary<string, string>();
            foreach (IConfiguration setting in activeRecordConfig.Children)
            {
                // Example: a setting value 'Data Source={0}' with folder C:\objects becomes 'Data
                // Source=C:\objects\object.db'. string.Format throws FormatException if the value
                // holds a brace pattern it cannot parse.
                if (setting.Name == ms_ormConnectionStringKeyName)
                {
                    // Need to use non-embedded directories
                    m_databaseConnectionString = string.Format(setting.Value, m_databaseLocation);
                    newConfig.Add(setting.Name, m_databaseConnectionString);
                }
                else
                {
                    // All other settings are copied unchanged.
                    newConfig.Add(setting.Name, setting.Value);
                }
            }

            // Registers the rewritten settings for ActiveRecordBase on the same source that
            // Initialize receives below.
            config.Add(typeof(ActiveRecordBase), newConfig);

            // Initialize runs only on the first constructor call. Later instances still compute
            // their own connection string for raw SQL, but ActiveRecord queries stay on the first
            // configuration.
            if (m_ormInitalized == false)
            {
                // turn off verbose logging
                Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
                // The root logger level is saved, switched to OFF while the ORM builds its
                // mappings, and restored afterwards, so only output during Initialize is muted by
                // this step.
                var firstHierarchyLogger = hierarchy.Root;
                var hierarchyLevel = firstHierarchyLogger.Level;

                firstHierarchyLogger.Level = hierarchy.LevelMap["OFF"];

                // Maps the ten record types queried through ActiveRecordMediator in this class,
                // all against the single configuration built above.
                ActiveRecordStarter.Initialize(config,
                    typeof(EntryDb),
                    typeof(ObjectDb),
                    typeof(MetaDataDb),
                    typeof(LocalizationDb),
                    typeof(ResourceDb),
                    typeof(HomeObjectFileDb),
                    typeof(LabelDb),
                    typeof(ComponentDb),
                    typeof(VersionDb),
                    typeof(ImagesDb)
                    );

                firstHierarchyLogger.Level = hierarchyLevel;


                // After initialization, every log4net repository gets an OFF threshold, which
                // suppresses all of its events and not only NHibernate's. Loggers whose names
                // start with 'nhibernate', in any case because of ToLower, are also set to OFF one
                // by one.
                var loggerRepositories = log4net.LogManager.GetAllRepositories();
                foreach (var r in loggerRepositories)
                {
                    r.Threshold = r.LevelMap["OFF"]; 
                    // The cast expects each repository to be a log4net Hierarchy, which is the
                    // default repository type; any other type throws InvalidCastException here.
                    Hierarchy h = (Hierarchy)r;
                    var loggers = h.GetCurrentLoggers();
                    foreach (var l in loggers)
                    {
                        var name = l.Name.ToLower();
                        if (name.StartsWith("nhibernate"))
                        {
                            ((Logger)l).Level = h.LevelMap["OFF"];
                        }
                    }
                }

                // Set only after every step above succeeds, so an exception in Initialize leaves
                // it false and the next constructor tries again.
                m_ormInitalized = true;
            }
        }


        #region pyramid standard methods

        /// <summary>
        /// This will ensure that the version of the database is correct
        /// otherwise it re-initalizes the database
        /// </summary>
        public void InitalizeDatabase()
        {
            // if the file does not exist, then create
            if (!DatabaseFileExistsOnDisk())
            {
                // The missing-file case is handled before any other check, because opening a
                // connection in IsOldDatabaseType would create an empty file and hide this case.
                WipeAndCreateCleanDatabase();
                return;
            }

            // Check for 1.10 database
            // Initally in 1.0, there was no 'VersionDb'
            if (IsOldDatabaseType())
            {
                // A file without the VersionDb table is wiped here, before DatabaseVersionNumber
                // would query that missing table.
                WipeAndCreateCleanDatabase();
                return;
            }

            // IF THE VERSION IS DIFFERENT, RECREATE!
            if (DatabaseVersionNumber() != m_requiredDatabaseVersion)
            {
                // DatabaseVersionNumber returns either the required version or null, so this
                // branch runs when no VersionDb row carries that name. Example: if required is
                // '1.40.9' and only a '1.30.0' row exists, the result is null, which differs, and
                // all data is dropped.
                WipeAndCreateCleanDatabase();
            }
        }

        /// <summary>
        /// THIS ENSURES THE DATABASE EXISTS
        /// </summary>
        public void EnsureDatabase()
        {
            // if the file does not exist, then create
            // THIS IS VERY IMPORTANT
            // IF THE DATABASE DOESN'T EXIST
            // MAKE SURE!
            if (!DatabaseFileExistsOnDisk())
            {
                // Only the missing-file case is handled. Unlike InitalizeDatabase there is no
                // version or table check, so an existing file with any schema is used as it is.
                WipeAndCreateCleanDatabase();
            }
        }

        /// <summary>
        /// NOTE: Recreates the scheme and removes all the data
        /// Warning there is no way to recover, all data will be lost
        /// </summary>
        public virtual void WipeAndCreateCleanDatabase()
        {
            // The flag is set first, so it reads true even if a script below throws.
            IsBlankDatabase = true;
            var dropScript = EmbeddedHelper.ReadEmbeddedContents(Assembly.GetExecutingAssembly(), ms_sqlDrop);
            var createScript = EmbeddedHelper.ReadEmbeddedContents(Assembly.GetExecutingAssembly(), ms_sqlCreate);
            // Opening the connection creates object.db if it is absent. Each script is passed
            // whole as the text of a single command.
            var connection = new SQLiteConnection(m_databaseConnectionString);
            connection.Open();
            var dropCommand = new SQLiteCommand(dropScript, connection);
            dropCommand.ExecuteNonQuery();

            // The create script runs after the drop script on the same connection, so the schema
            // is rebuilt from empty.
            var createCommand = new SQLiteCommand(createScript, connection);
            createCommand.ExecuteNonQuery();

            connection.Close();

            // Writes the version row through ActiveRecord after the raw connection is closed. The
            // create script must have built the VersionDb table for this insert to succeed, and
            // this row is what stops InitalizeDatabase from wiping again on the next start.
            CreateDatabaseVersion();
        }

        /// <summary>
        /// Runs the embedded reindex script as a single command on a new connection to the same
        /// file.
        /// </summary>
        public void ReIndex()
        {
            var reIndexScript = EmbeddedHelper.ReadEmbeddedContents(Assembly.GetExecutingAssembly(), ms_sqlReindex);
            var connection = new SQLiteConnection(m_databaseConnectionString);
            connection.Open();
            var reIndex = new SQLiteCommand(reIndexScript, connection);
            reIndex.ExecuteNonQuery();

            connection.Close();
        }

        /// <summary>
        /// Resolves the uuids to ObjectDb rows by exact match in pages of 200, then removes each
        /// row with all its child rows. Uuids with no row are skipped because they yield no
        /// ObjectDb.
        /// </summary>
        public void DeleteBulk(List<string> data)
        {
            var rows = FindByObjectsIds(data, "Uuid");
            Delete(rows);
        }

        public bool Exists(string uuid)
        {
            DetachedCriteria crit =
                DetachedCriteria.For<ObjectDb>();
            // Like with no MatchMode uses the uuid itself as the pattern, so without % or _ it
            // matches the same string, ignoring ASCII case as SQLite LIKE does. The method returns
            // whether at least one row matched.
            crit.Add(Restrictions.Like("Uuid", uuid));
            ObjectDb row = ActiveRecordMediator<ObjectDb>.FindFirst(crit);

            // If it wasn't found
            // return false
            if (row == null)
            {
                return false;
            }

            return true;
        }

        internal Guid ObjectId(string uuid)
        {
            DetachedCriteria crit =
                DetachedCriteria.For<ObjectDb>();
            crit.Add(Restrictions.Like("Uuid", uuid));
            ObjectDb row = ActiveRecordMediator<ObjectDb>.FindFirst(crit);

            // Precondition: a row with this uuid must exist. Otherwise FindFirst returns null and
            // reading ObjectId throws NullReferenceException; Exists runs the same lookup and can
            // be called first to check.
            return row.ObjectId;
        }

        /// <summary>
        /// 05/02/2013 update
        /// Changing to SQLite to speed up the processing
        /// Not a generic call anymore
        /// </summary>
        /// <param name="data"></param>
        public void UpdateBulk(List<ObjectDb> data)
        {
            // Despite the name, this only inserts. Every object becomes a new ObjectDb row with a
            // fresh Guid, plus new rows in each child table that point at it. Existing rows with
            // the same uuid are neither looked up nor changed here, and an empty list opens no
            // connection.
            if (data.Count > 0)
            {
                using (var cn = new SQLiteConnection(m_databaseConnectionString))
                {
                    cn.Open();
                    // One transaction wraps all the inserts. If any insert throws, the using block
                    // disposes the transaction without Commit and SQLite rolls everything back, so
                    // the batch is stored whole or not at all.
                    using (var transaction = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SQLiteCommand oCmd = cn.CreateCommand())
                        using (SQLiteCommand entry = cn.CreateCommand())
                        using (SQLiteCommand component = cn.CreateCommand())
                        using (SQLiteCommand metadata = cn.CreateCommand())
                        using (SQLiteCommand resource = cn.CreateCommand())
                        using (SQLiteCommand localizartion = cn.CreateCommand())
                        using (SQLiteCommand images = cn.CreateCommand())
                        using (SQLiteCommand hoFile = cn.CreateCommand())
                        {
                            // Positional '?' placeholders bind in the order the parameters are
                            // added below, so each Add sequence must match the column order of its
                            // statement.
                            oCmd.CommandText = @"INSERT INTO ObjectDb(ObjectId,Uuid,CreatedDate,LastEditDate,Name) VALUES(?,?,?,?,?)";
                            metadata.CommandText = "INSERT INTO [MetaDataDb] ([MetaDataId],[Name],[Type],[ObjectId]) VALUES (?,?,?,?)";
                            resource.CommandText = "INSERT INTO [ResourceDb] ([ResourceId],[Name],[Path],[Type],[ObjectId]) VALUES (?,?,?,?,?)";
                            localizartion.CommandText = "INSERT INTO [LocalizationDb] ([LocalizationId],[Ref],[Lang],[Phrase],[ObjectId]) VALUES (?,?,?,?,?)";
                            component.CommandText = "INSERT INTO [ComponentDb] ([ComponentId],[Name],[ObjectId]) VALUES (?,?,?)";
                            entry.CommandText = "INSERT INTO [EntryDb] ([EntryId],[ObjectId],[KeyName],[Value],[Type],[ComponentType]) VALUES (?,?,?,?,?,?)";
                            images.CommandText = "INSERT INTO [ImagesDb] ([ImageId],[Lang],[Small],[Large],[Maker],[ObjectId]) VALUES (?,?,?,?,?,?)";
                            hoFile.CommandText = "INSERT INTO HomeObjectFile([FullName],[LastWriteTime],[ObjectId]) VALUES(?,?,?)";

                            // Each command gets one parameter object per placeholder. The objects
                            // are created once and reused for every row by changing Value before
                            // each ExecuteNonQuery.
                            SQLiteParameter p1 = oCmd.CreateParameter();
                            SQLiteParameter p2 = oCmd.CreateParameter();
                            SQLiteParameter p3 = oCmd.CreateParameter();
                            SQLiteParameter p4 = oCmd.CreateParameter();
                            SQLiteParameter p5 = oCmd.CreateParameter();

                            oCmd.Parameters.Add(p1);
                            oCmd.Parameters.Add(p2);
                            oCmd.Parameters.Add(p3);
                            oCmd.Parameters.Add(p4);
                            oCmd.Parameters.Add(p5);

                            SQLiteParameter component1 = component.CreateParameter();
                            SQLiteParameter component2 = component.CreateParameter();
                            SQLiteParameter component3 = component.CreateParameter();

                            component.Parameters.Add(component1);
                            component.Parameters.Add(component2);
                            component.Parameters.Add(component3);

                            SQLiteParameter entry1 = entry.CreateParameter();
                            SQLiteParameter entry2 = entry.CreateParameter();
                            SQLiteParameter entry3 = entry.CreateParameter();
                            SQLiteParameter entry4 = entry.CreateParameter();
                            SQLiteParameter entry5 = entry.CreateParameter();
                            SQLiteParameter entry6 = entry.CreateParameter();

                            entry.Parameters.Add(entry1);
                            entry.Parameters.Add(entry2);
                            entry.Parameters.Add(entry3);
                            entry.Parameters.Add(entry4);
                            entry.Parameters.Add(entry5);
                            entry.Parameters.Add(entry6);

                            SQLiteParameter meta1 = metadata.CreateParameter();
                            SQLiteParameter meta2 = metadata.CreateParameter();
                            SQLiteParameter meta3 = metadata.CreateParameter();
                            SQLiteParameter meta4 = metadata.CreateParameter();

                            metadata.Parameters.Add(meta1);
                            metadata.Parameters.Add(meta2);
                            metadata.Parameters.Add(meta3);
                            metadata.Parameters.Add(meta4);

                            SQLiteParameter r1 = resource.CreateParameter();
                            SQLiteParameter r2 = resource.CreateParameter();
                            SQLiteParameter r3 = resource.CreateParameter();
                            SQLiteParameter r4 = resource.CreateParameter();
                            SQLiteParameter r5 = resource.CreateParameter();

                            resource.Parameters.Add(r1);
                            resource.Parameters.Add(r2);
                            resource.Parameters.Add(r3);
                            resource.Parameters.Add(r4);
                            resource.Parameters.Add(r5);


                            SQLiteParameter l1 = localizartion.CreateParameter();
                            SQLiteParameter l2 = localizartion.CreateParameter();
                            SQLiteParameter l3 = localizartion.CreateParameter();
                            SQLiteParameter l4 = localizartion.CreateParameter();
                            SQLiteParameter l5 = localizartion.CreateParameter();

                            localizartion.Parameters.Add(l1);
                            localizartion.Parameters.Add(l2);
                            localizartion.Parameters.Add(l3);
                            localizartion.Parameters.Add(l4);
                            localizartion.Parameters.Add(l5);

                            SQLiteParameter i1 = images.CreateParameter();
                            SQLiteParameter i2 = images.CreateParameter();
                            SQLiteParameter i3 = images.CreateParameter();
                            SQLiteParameter i4 = images.CreateParameter();
                            SQLiteParameter i5 = images.CreateParameter();
                            SQLiteParameter i6 = images.CreateParameter();

                            images.Parameters.Add(i1);
                            images.Parameters.Add(i2);
                            images.Parameters.Add(i3);
                            images.Parameters.Add(i4);
                            images.Parameters.Add(i5);
                            images.Parameters.Add(i6);

                            SQLiteParameter h1 = hoFile.CreateParameter();
                            SQLiteParameter h2 = hoFile.CreateParameter();
                            SQLiteParameter h3 = hoFile.CreateParameter();

                            hoFile.Parameters.Add(h1);
                            hoFile.Parameters.Add(h2);
                            hoFile.Parameters.Add(h3);

                            var counter = 0;
                            foreach (ObjectDb obj in data)
                            {
                                // The ObjectId on the incoming object is neither used nor updated.
                                // The caller's ObjectDb keeps its old id, while the stored row and
                                // its child rows get this new one.
                                var objectId = Guid.NewGuid();
                                p1.Value = objectId;
                                p2.Value = obj.Uuid;
                                // The created and last-edit dates come from two separate
                                // DateTime.Now reads, so they can differ by a few ticks.
                                p3.Value = DateTime.Now;
                                p4.Value = DateTime.Now;
                                p5.Value = obj.Name;

                                oCmd.ExecuteNonQuery();

                                // Only the listed properties of each child are written. Ids on
                                // child objects are replaced by new Guids, and the parent link is
                                // set to objectId.
                                foreach (ComponentDb item in obj.Components)
                                {
                                    component1.Value = Guid.NewGuid();
                                    component2.Value = item.Name;
                                    component3.Value = objectId;

                                    component.ExecuteNonQuery();

                                }
                                // Entries are taken from DefaultBag; key, value, type and
                                // component type are copied as they are.
                                foreach (EntryDb item in obj.DefaultBag)
                                {
                                    entry1.Value = Guid.NewGuid();
                                    entry2.Value = objectId;
                                    entry3.Value = item.KeyName;
                                    entry4.Value = item.Value;
                                    entry5.Value = item.Type;
                                    entry6.Value = item.ComponentType;

                                    entry.ExecuteNonQuery();
                                }

                                foreach (MetaDataDb item in obj.MetaData)
                                {
                                    meta1.Value = Guid.NewGuid();
                                    meta2.Value = item.Name;
                                    meta3.Value = item.Type;
                                    meta4.Value = objectId;

                                    metadata.ExecuteNonQuery();
                                }

                                foreach (ResourceDb item in obj.Resources)
                                {
                                    r1.Value = Guid.NewGuid();
                                    r2.Value = item.Name;
                                    r3.Value = item.Path;
                                    r4.Value = item.Type;
                                    r5.Value = objectId;

                                    resource.ExecuteNonQuery();
                                }

                                foreach (LocalizationDb item in obj.Localization)
                                {
                                    l1.Value = Guid.NewGuid();
                                    l2.Value = item.Ref;
                                    l3.Value = item.Lang;
                                    l4.Value = item.Phrase;
                                    l5.Value = objectId;

                                    localizartion.ExecuteNonQuery();
                                }

                                // Both image sizes and the Maker value are stored per language
                                // row; LocalizeObjectDbList later reads Small from these rows.
                                foreach (ImagesDb item in obj.Images)
                                {
                                    i1.Value = Guid.NewGuid();
                                    i2.Value = item.Lang;
                                    i3.Value = item.Small;
                                    i4.Value = item.Large;
                                    i5.Value = item.Maker;
                                    i6.Value = objectId;

                                    images.ExecuteNonQuery();
                                }

                                // PhysicalFiles maps a file's full name to its last write time.
                                // Each pair becomes one row in HomeObjectFile, the table that
                                // DeletePathsBulk and Delete clear.
                                foreach (KeyValuePair<string, DateTime> item in obj.PhysicalFiles)
                                {
                                    h1.Value = item.Key;
                                    h2.Value = item.Value;
                                    h3.Value = objectId;

                                    hoFile.ExecuteNonQuery();
                                }

                                counter++;
                            }
                        }

                        // Commit happens only after every object and all its child rows have been
                        // inserted.
                        transaction.Commit();
                    }
                    cn.Close();
                }
            }
        }

        /// <summary>
        /// Sets the localized names and thumbnails of the objects
        /// </summary>
        public void LocalizeObjectDbList(List<ObjectDb> data, string cultureCode)
        {
            // Fills NameLocalized from the 'kName' phrase in cultureCode, then fills
            // ThumbLocalized from the en-GB small image and overrides it with the cultureCode
            // small image when that one is non-null. Only SQLiteException is caught and printed,
            // and fields set before the failure stay set.
            try
            {
                // Get the name for the object from the localization database for the particular language
                DetachedCriteria localizeCriteria = DetachedCriteria.For<LocalizationDb>();
                localizeCriteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
                localizeCriteria.Add(Restrictions.Eq("Lang", cultureCode));
                localizeCriteria.Add(Restrictions.Eq("Ref", "kName"));
                IEnumerable<LocalizationDb> localizerDb = ActiveRecordMediator<LocalizationDb>.FindAll(localizeCriteria);

                DetachedCriteria headers = DetachedCriteria.For<EntryDb>();
                headers.Add(Restrictions.Eq("ComponentType", "header"));
                ActiveRecordMediator<EntryDb>.FindAll(headers);

                // Set the localized name
                ObjectDb objDb;
                foreach (LocalizationDb db in localizerDb)
                {
                    // Each phrase is matched to data by ObjectId with a linear Find, so the cost
                    // grows with the number of phrase rows times the list size. Objects without a
                    // phrase keep their current NameLocalized.
                    objDb = data.Find(s => s.ObjectId == db.ObjectId);
                    if (objDb != null)
                    {
                        objDb.NameLocalized = db.Phrase;
                    }
                }

                DetachedCriteria imagesCriteria = DetachedCriteria.For<ImagesDb>();
                imagesCriteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
                imagesCriteria.Add(Restrictions.Eq("Lang", "en-GB"));
                var enImages = ActiveRecordMediator<ImagesDb>.FindAll(imagesCriteria);
                var imageList = new Dictionary<Guid, ImagesDb>();
                foreach (ImagesDb imageDb in enImages)
                {
                    // Dictionary.Add throws ArgumentException if two en-GB image rows share an
                    // ObjectId. That exception is not a SQLiteException, so it leaves the method;
                    // the same holds for the localized dictionary below.
                    imageList.Add(imageDb.ObjectId, imageDb);
                }

                foreach (ObjectDb objDbImg in data)
                {
                    if (imageList.ContainsKey(objDbImg.ObjectId))
                    {
                        // The en-GB small image serves as the default thumbnail and is assigned
                        // even when Small is null.
                        objDbImg.ThumbLocalized = imageList[objDbImg.ObjectId].Small;
                    }
                }

                // Find the correct thumbnails
                {
                    DetachedCriteria imagesCriteriaLocalized = DetachedCriteria.For<ImagesDb>();
                    imagesCriteriaLocalized.SetResultTransformer(new DistinctRootEntityResultTransformer());
                    imagesCriteriaLocalized.Add(Restrictions.Eq("Lang", cultureCode));
                    var localizedImages = ActiveRecordMediator<ImagesDb>.FindAll(imagesCriteriaLocalized);

                    var imageLocalizedList = new Dictionary<Guid, ImagesDb>();
                    foreach (ImagesDb imageDb in localizedImages)
                    {
                        imageLocalizedList.Add(imageDb.ObjectId, imageDb);
                    }

                    foreach (ObjectDb objDbImg in data)
                    {
                        // Example: with cultureCode 'fr-FR' and an object that has en-GB small
                        // 'a.png' and fr-FR small 'b.png', the object ends with 'b.png'. If the
                        // fr-FR Small is null, it keeps 'a.png'. With cultureCode 'en-GB', this
                        // pass repeats the first one.
                        if (imageLocalizedList.ContainsKey(objDbImg.ObjectId) && imageLocalizedList[objDbImg.ObjectId].Small != null)
                        {
                            objDbImg.ThumbLocalized = imageLocalizedList[objDbImg.ObjectId].Small;
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // The error message goes to the console and the method returns normally, so
                // callers cannot tell a failed lookup from objects that simply have no
                // localization.
                Console.WriteLine(string.Format("{0}", ex.Message));
            }
        }

        public bool CreateLabel(string labelName)
        {
            // Inserts and flushes a LabelDb with this name. The method returns true whenever the
            // insert does not throw, and it does not check whether a label with the same name
            // already exists.
            LabelDb label = new LabelDb { Name = labelName };
            ActiveRecordMediator.CreateAndFlush(label);

            return true;
        }

        public bool LabelHasObjects(string labelName)
        {
            DetachedCriteria crit =
                DetachedCriteria.For<LabelDb>();
            crit.Add(Restrictions.Eq("Name", labelName));
            // IsNotEmpty on the Objects collection keeps only labels that are linked to at least
            // one object.
            crit.Add(Restrictions.IsNotEmpty("Objects"));

            // Any nonzero count gives true, including a count above one when several labels share
            // the name.
            int numberOfResults = CountResults(crit);
            if (numberOfResults != 0)
            {
                return true;
            }
            return false;
        }

        public bool LabelExists(string labelName)
        {
            DetachedCriteria crit =
                DetachedCriteria.For<LabelDb>();
            // Exact, case-sensitive Eq on Name, unlike the substring searches used by the Find
            // methods.
            crit.Add(Restrictions.Eq("Name", labelName));

            int numberOfResults = CountResults(crit);
            if (numberOfResults != 0)
            {
                return true;
            }

            return false;
        }

        public List<string> FindAllLabels()
        {
            EnsureDatabase();
            return null;
        }

        public Dictionary<string, DateTime> ListOfFiles(string location)
        {
            var returnValue = new Dictionary<string, DateTime>();

            var items = ActiveRecordMediator<HomeObjectFileDb>.FindAll();
            foreach (var item in items)
            {
                // Keys are lower-cased, so two stored paths that differ only in case collapse into
                // one entry, and the later row overwrites the earlier one.
                returnValue[item.FullName.ToLower()] = item.LastWriteTime;
            }

            return returnValue;
        }

        /// <summary>
        /// Deletes the HomeObjectFile rows whose FullName equals each key; the DateTime values are
        /// not used. One prepared command and one transaction cover all keys, and a key with no
        /// matching row deletes nothing.
        /// </summary>
        public void DeletePathsBulk(Dictionary<string, DateTime> files)
        {
            var connection = new SQLiteConnection(m_databaseConnectionString);
            connection.Open();
            using (var transaction = connection.BeginTransaction())
            {
                using (SQLiteCommand deletePaths = connection.CreateCommand())
                {
                    deletePaths.CommandText = @"DELETE FROM HomeObjectFile WHERE FullName = ?";
                    SQLiteParameter paths = deletePaths.CreateParameter();
                    deletePaths.Parameters.Add(paths);
                    foreach (KeyValuePair<string, DateTime> file in files)
                    {
                        paths.Value = file.Key;
                        deletePaths.ExecuteNonQuery();
                    }
                }
                // Deletes become visible only at this commit, so the whole set is removed
                // together.
                transaction.Commit();
            }
            connection.Close();
        }

        #endregion
        #region Find Methods

        public List<ObjectDb> FindAll()
        {
            // Loads every ObjectDb row into memory after making sure the file exists.
            EnsureDatabase();
            var ar = ActiveRecordMediator<ObjectDb>.FindAll();
            return new List<ObjectDb>(ar);
        }

        public List<ObjectDb> FindComponent(List<KeyValuePair<string, SearchParam>> dictionary)
        {
            EnsureDatabase();

            // Each pair's SearchParam decides how its value is used: required names must match and
            // non-required names are excluded, as built in GenerateSearchCriteriaForComponent.
            var criteria = GenerateSearchCriteriaForComponent(dictionary);
            List<ComponentDb> componentEntries = Find<ComponentDb>(criteria);

            List<Guid> objectDbIds = new List<Guid>();
            foreach (ComponentDb component in componentEntries)
            {
                objectDbIds.Add(component.ObjectId);
            }

            // Removes duplicate ObjectIds and keeps first-seen order. List.Contains makes this
            // quadratic in the number of ids.
            List<Guid> results = new List<Guid>();
            foreach (Guid objId in objectDbIds)
            {
                if (!results.Contains(objId))
                {
                    results.Add(objId);
                }
            }

            return FindByObjectsIds(results, "ObjectId");
        }

        public List<ObjectDb> CharacterComponentSearch(string component, string type, string rig, string uuid, string name)
        {
            EnsureDatabase();
            var criteria = DetachedCriteria.For<ComponentDb>();
            criteria.SetResultTransformer(new DistinctRootEntityResultTransformer());

            // Exact Eq on the component Name; only the component argument affects the query.
            criteria.Add(Restrictions.Eq("Name", component));

            List<ComponentDb> componentEntries = Find<ComponentDb>(criteria);

            List<Guid> objectDbIds = new List<Guid>();
            foreach (ComponentDb component1 in componentEntries)
            {
                objectDbIds.Add(component1.ObjectId);
            }

            List<Guid> list = new List<Guid>();
            foreach (ComponentDb obj in componentEntries)
            {
                list.Add(obj.ObjectId);
            }

            List<Guid> unique = new List<Guid>();
            foreach (Guid objId in list)
            {
                if (!unique.Contains(objId))
                {
                    unique.Add(objId);
                }
            }

            // Returns one object for each distinct ObjectId among the matching component rows.
            return FindByObjectsIds(unique, "ObjectId");
        }

        public List<ObjectDb> FindByResource(string resourcePath)
        {
            // A null or empty path returns an empty list before the database is touched or
            // created.
            if (string.IsNullOrEmpty(resourcePath))
            {
                return new List<ObjectDb>();
            }

            EnsureDatabase();
            var list = new List<KeyValuePair<string, object>>();
            list.Add(new KeyValuePair<string, object>("Path", resourcePath));
            // Matched with Like, MatchMode.Anywhere and IgnoreCase, so 'tex' finds a path such as
            // 'Textures/a.png'.
            DetachedCriteria criteria = GenerateSearchCriteria<ResourceDb>(list);

            List<ResourceDb> resources = Find<ResourceDb>(criteria);

            List<Guid> objectDbIds = new List<Guid>();
            foreach (ResourceDb result in resources)
            {
                objectDbIds.Add(result.ObjectId);
            }

            List<Guid> results = new List<Guid>();
            foreach (Guid objId in objectDbIds)
            {
                if (!results.Contains(objId))
                {
                    results.Add(objId);
                }
            }

            return FindByObjectsIds(results, "ObjectId");
        }

        public List<ObjectDb> FindByUuid(string uuid)
        {
            EnsureDatabase();
            List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
            list.Add(new KeyValuePair<string, object>("Uuid", uuid));

            // The uuid is matched as a case-insensitive substring rather than exactly. Example:
            // 'ab' returns every object whose uuid contains 'ab'; FindByUuids does the exact
            // match.
            DetachedCriteria criteria = GenerateSearchCriteria<ObjectDb>(list);

            List<ObjectDb> objects = Find<ObjectDb>(criteria);

            List<Guid> objectDbIds = new List<Guid>();
            foreach (ObjectDb result in objects)
            {
                objectDbIds.Add(result.ObjectId);
            }

            List<Guid> results = new List<Guid>();
            foreach (Guid objId in objectDbIds)
            {
                if (!results.Contains(objId))
                {
                    results.Add(objId);
                }
            }

            return FindByObjectsIds(results, "ObjectId");
        }

        public List<ObjectDb> FindByUuids(List<string> data)
        {
            // Exact IN match on Uuid, in pages of 200; unlike the other Find methods, it does not
            // call EnsureDatabase.
            return this.FindByObjectsIds(data, "Uuid");
        }

        public List<ObjectDb> Find(SearchQuery query)
        {
            // Each enabled flag in query runs one OR search of all terms against its table or
            // tables. The ObjectIds from every enabled search are pooled, de-duplicated and
            // loaded, and with no flags set the result is an empty list.
            EnsureDatabase();
            List<Guid> objectDbIds = new List<Guid>();

            if (query.Object)
            {
                var list0 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    // Object flag: each term is matched as a case-insensitive substring of the
                    // object's Name.
                    list0.Add(new KeyValuePair<string, object>("Name", term));
                }

                DetachedCriteria crit0 = GenerateSearchCriteria<ObjectDb>(list0);

                List<ObjectDb> objects0 = Find<ObjectDb>(crit0);

                foreach (ObjectDb result in objects0)
                {
                    objectDbIds.Add(result.ObjectId);
                }
            }

            if (query.UUID)
            {
                var list1 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    list1.Add(new KeyValuePair<string, object>("Uuid", term));
                }

                DetachedCriteria crit = GenerateSearchCriteria<ObjectDb>(list1);

                List<ObjectDb> objects = Find<ObjectDb>(crit);

                foreach (ObjectDb result in objects)
                {
                    objectDbIds.Add(result.ObjectId);
                }
            }

            if (query.Resources)
            {
                var list2 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    // Each term is tried against both Name and Path, and a match on either is
                    // enough because GenerateSearchCriteria ORs every pair.
                    list2.Add(new KeyValuePair<string, object>("Name", term));
                    list2.Add(new KeyValuePair<string, object>("Path", term));
                }

                DetachedCriteria crit2 = GenerateSearchCriteria<ResourceDb>(list2);

                List<ResourceDb> resources = Find<ResourceDb>(crit2);

                foreach (ResourceDb result in resources)
                {
                    objectDbIds.Add(result.ObjectId);
                }
            }

            if (query.MetaData)
            {
                var list3 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    list3.Add(new KeyValuePair<string, object>("Name", term));
                    // Metadata rows match when a term occurs in either their Name or their Type.
                    list3.Add(new KeyValuePair<string, object>("Type", term));
                }

                DetachedCriteria crit3 = GenerateSearchCriteria<MetaDataDb>(list3);

                List<MetaDataDb> metadata = Find<MetaDataDb>(crit3);

                foreach (MetaDataDb result in metadata)
                {
                    objectDbIds.Add(result.ObjectId);
                }
            }

            if (query.Localization)
            {
                var list4 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    // Only the Phrase text is searched, in every language, not just one culture.
                    list4.Add(new KeyValuePair<string, object>("Phrase", term));
                }

                DetachedCriteria crit4 = GenerateSearchCriteria<LocalizationDb>(list4);

                List<LocalizationDb> localization = Find<LocalizationDb>(crit4);

                foreach (LocalizationDb result in localization)
                {
                    objectDbIds.Add(result.ObjectId);
                }
            }

            if (query.Components)
            {
                var list5 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    list5.Add(new KeyValuePair<string, object>("Name", term));
                }

                DetachedCriteria crit5 = GenerateSearchCriteria<ComponentDb>(list5);

                List<ComponentDb> components = Find<ComponentDb>(crit5);

                foreach (ComponentDb result in components)
                {
                    objectDbIds.Add(result.ObjectId);
                }

                var list6 = new List<KeyValuePair<string, object>>();
                foreach (string term in query.Terms)
                {
                    // The Components flag also searches entry Values, so an object is found by a
                    // component name or by any entry value that contains a term.
                    list6.Add(new KeyValuePair<string, object>("Value", term));
                }

                DetachedCriteria crit6 = GenerateSearchCriteria<EntryDb>(list6);

                List<EntryDb> entries = Find<EntryDb>(crit6);

                foreach (EntryDb result in entries)
                {
                    objectDbIds.Add(result.ObjectId);
                }
            }

            // One object id may arrive from several searches; keeping the first occurrence gives
            // each object once in the final result.
            List<Guid> results = new List<Guid>();
            foreach (Guid objId in objectDbIds)
            {
                if (!results.Contains(objId))
                {
                    results.Add(objId);
                }
            }

            return FindByObjectsIds(results, "ObjectId");
        }

        /// <summary>
        /// Loads the ObjectDb rows whose column value is in items, 200 values per query. Example:
        /// 450 items give pages = ceil(2.25) = 3, with quantities 200, 200 and 50 (400 + 200 &gt;
        /// 450, so 450 - 400), covering indexes 0-199, 200-399 and 400-449. An empty list gives
        /// zero pages and an empty result. T must match the column's type: Guid for ObjectId,
        /// string for Uuid.
        /// </summary>
        private List<ObjectDb> FindByObjectsIds<T>(List<T> items, string column)
        {
            List<ObjectDb> objectDb = new List<ObjectDb>();

            var pages = (int)Math.Ceiling((double)items.Count / 200);
            for (int i = 0; i < pages; i++)
            {
                int quantity = 200;
                if (((i * 200) + 200) > items.Count)
                {
                    quantity = items.Count - (i * 200);
                }

                List<T> results = items.GetRange((i * 200), quantity);

                DetachedCriteria criteria = DetachedCriteria.For<ObjectDb>();
                // DistinctRootEntity removes repeated rows within one page only, so an object
                // whose value appears in two pages is returned twice.
                criteria.SetResultTransformer(new DistinctRootEntityResultTransformer());
                criteria.Add(Restrictions.In(column, results));
                // Find catches SQLiteException, so a failing page adds nothing while the remaining
                // pages still run.
                objectDb.AddRange(Find<ObjectDb>(criteria));
            }

            return objectDb;
        }

        /// <summary>
        /// Keeps the first ObjectDb for each ObjectId, in input order.
        /// </summary>
        internal List<ObjectDb> MakeUnique(List<ObjectDb> list)
        {
            List<Guid> objIds = new List<Guid>();
            List<ObjectDb> result = new List<ObjectDb>();
            foreach (ObjectDb obj in list)
            {
                if (!objIds.Contains(obj.ObjectId))
                {
                    objIds.Add(obj.ObjectId);
                    result.Add(obj);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds an OR of all pairs. Int values become an exact Eq, and every other value is
        /// converted to a string and matched as a case-insensitive substring. Example:
        /// [('Name','lamp'),('Path','lamp')] matches rows whose Name or Path contains 'lamp' in any
        /// case.
        /// </summary>
        internal DetachedCriteria GenerateSearchCriteria<T>(List<KeyValuePair<string, object>> dictionary) where T : class
        {
            var criteria = DetachedCriteria.For<T>();
            criteria.SetResultTransformer(new DistinctRootEntityResultTransformer());

            Disjunction disjuncion = new Disjunction();

            foreach (KeyValuePair<string, object> entry in dictionary)
            {
                // Only a boxed int counts as numeric; a long or Guid value falls into the
                // substring branch through Convert.ToString.
                if (entry.Value is int)
                {
                    disjuncion.Add(Restrictions.Eq(entry.Key, entry.Value));
                }
                else
                {
                    disjuncion.Add(Restrictions.Like(entry.Key, Convert.ToString(entry.Value), MatchMode.Anywhere).IgnoreCase());
                }
            }

            criteria.Add(disjuncion);

            return criteria;
        }

        /// <summary>
        /// Required values form Name IN (...), non-required values form Name NOT IN (...), and the
        /// two are ANDed when both are present. With neither, no restriction is added and every
        /// component row matches.
        /// </summary>
        internal DetachedCriteria GenerateSearchCriteriaForComponent(List<KeyValuePair<string, SearchParam>> dictionary)
        {
            var criteria = DetachedCriteria.For<ComponentDb>();
            criteria.SetResultTransformer(new DistinctRootEntityResultTransformer());

            var existsList = dictionary.FindAll(p => p.Value.m_required == true);
            var notExistsList = dictionary.FindAll(p => p.Value.m_required == false);

            List<object> existsSqlList = new List<object>();
            foreach (var item in existsList)
            {
                existsSqlList.Add(item.Value.m_value);
            }

            List<object> notExistsSqlList = new List<object>();
            foreach (var item in notExistsList)
            {
                notExistsSqlList.Add(item.Value.m_value);
            }

            // The conditions apply to each component row on its own. Example: required 'mesh' with
            // excluded 'rig' still returns an object that has both a mesh and a rig component,
            // because its mesh row passes.
            if (existsSqlList.Count > 0)
            {
                criteria.Add(Restrictions.In("Name", existsSqlList));
            }

            if (notExistsSqlList.Count > 0)
            {
                criteria.Add(Restrictions.Not(Restrictions.In("Name", notExistsSqlList)));
            }

            return criteria;
        }

        /// <summary>
        /// Simple count
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        internal int CountResults(DetachedCriteria criteria)
        {
            // Exceptions from the count propagate; unlike Find, nothing is caught here.
            return ActiveRecordMediator<ObjectDb>.Count(criteria);
        }

        /// <summary>
        /// Simple find
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        internal List<T> Find<T>(DetachedCriteria criteria) where T : class
        {
            // On SQLiteException the message goes to the console and the initial empty list is
            // returned; other exceptions propagate. The caller always receives a new List.
            IEnumerable<T> result = new List<T>();
            try
            {
                result = ActiveRecordMediator<T>.FindAll(criteria);
            }
            catch (SQLiteException ex)
            {
                Console.WriteLine(string.Format("{0}", ex.Message));
            }
            return new List<T>(result);
        }

        #region Database
        public virtual String DatabaseVersionNumber()
        {
            DetachedCriteria criteriaVersion =
                DetachedCriteria.For<VersionDb>();
            // Returns m_requiredDatabaseVersion when a VersionDb row with exactly that name
            // exists, and null otherwise; it never reports a different stored version. FindOne
            // throws when more than one row matches.
            criteriaVersion.Add(Restrictions.Eq("VersionName", m_requiredDatabaseVersion));
            VersionDb version = ActiveRecordMediator<VersionDb>.FindOne(criteriaVersion);
            if (version == null)
            {
                return null;
            }

            return version.VersionName;
        }

        public String DatabaseLocation
        {
            set
            {
                // Changes only the path that DatabaseFileExistsOnDisk checks; the connection
                // string set in the constructor keeps the original path.
                m_databaseLocation = value;
            }
        }

        public String RequiredDatabaseVersion
        {
            set
            {
                // Changes the version that InitalizeDatabase requires, DatabaseVersionNumber looks
                // up and CreateDatabaseVersion writes. It must be set before InitalizeDatabase for
                // that check to use it.
                m_requiredDatabaseVersion = value;
            }
        }

        /// <summary>
        /// This checks to see if the database has the version table
        /// </summary>
        /// <returns></returns>
        public virtual bool IsOldDatabaseType()
        {
            // Opening the connection creates an empty file if none exists, which is why
            // InitalizeDatabase checks DatabaseFileExistsOnDisk first.
            var connection = new SQLiteConnection(m_databaseConnectionString);
            connection.Open();

            // GetSchema("Tables") returns one row per table, and the Select filter keeps only the
            // row for VersionDb.
            var tables = connection.GetSchema("Tables");
            var versionTable = tables.Select("Table_Name = 'VersionDb'");

            connection.Close();

            // If there is no row, then there's no table
            return versionTable.Length == 0;
        }

        public virtual bool DatabaseFileExistsOnDisk()
        {
            // File.Exists returns false for a null path, so an instance built with the
            // parameterless constructor reports no file.
            return File.Exists(m_databaseLocation);
        }

        public void CreateDatabaseVersion()
        {
            // Adds a new row on every call. Calling it twice on one schema leaves two rows with
            // the same name, and DatabaseVersionNumber's FindOne then throws, so it is only called
            // right after the create script.
            VersionDb version = new VersionDb { VersionName = m_requiredDatabaseVersion, CreatedDate = DateTime.Now };
            ActiveRecordMediator.CreateAndFlush(version);
        }

        #endregion
        #endregion

        #region Database Implementations

        /// <summary>
        /// Creates a new object in the database
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public ObjectDb Create(ObjectDb obj)
        {
            // Inserts obj and flushes at once, then returns the same instance that was passed in.
            ActiveRecordMediator.CreateAndFlush(obj);
            return obj;
        }

        /// <summary>
        /// Read a specific object by uuid
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public ObjectDb Read(string uuid)
        {
            DetachedCriteria crit =
                DetachedCriteria.For<ObjectDb>();
            // Same Like lookup as Exists; the method returns null when no row matches.
            crit.Add(Restrictions.Like("Uuid", uuid));
            return ActiveRecordMediator<ObjectDb>.FindFirst(crit);
        }

        /// <summary>
        /// Update a specific record
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public ObjectDb Update(ObjectDb obj)
        {
            // Writes obj's current state and flushes at once, then returns the same instance.
            ActiveRecordMediator.UpdateAndFlush(obj);
            return obj;
        }

        /// <summary>
        /// 05/02/2013 update
        /// Changing to SQLite to speed up processing
        /// This is not a generic call anymore
        /// </summary>
        /// <param name="objectDbItems"></param>
        public void Delete(List<ObjectDb> objectDbItems)
        {
            // Removes each object and every row that references its ObjectId, all in one
            // transaction; an empty list opens no connection.
            if (objectDbItems.Count > 0)
            {
                using (var cn = new SQLiteConnection(m_databaseConnectionString))
                {
                    cn.Open();
                    using (var transaction = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (SQLiteCommand entry = cn.CreateCommand())
                        using (SQLiteCommand component = cn.CreateCommand())
                        using (SQLiteCommand metadata = cn.CreateCommand())
                        using (SQLiteCommand resource = cn.CreateCommand())
                        using (SQLiteCommand localizartion = cn.CreateCommand())
                        using (SQLiteCommand images = cn.CreateCommand())
                        using (SQLiteCommand homeobject = cn.CreateCommand())
                        using (SQLiteCommand labels = cn.CreateCommand())
                        using (SQLiteCommand obj = cn.CreateCommand())
                        {
                            // The child tables and the ObjectLabels link table are cleared before
                            // ObjectDb, so the parent row is deleted last.
                            entry.CommandText = "DELETE FROM EntryDb WHERE ObjectId = ?";
                            component.CommandText = "DELETE FROM ComponentDb WHERE ObjectId = ?";
                            metadata.CommandText = "DELETE FROM MetaDataDb WHERE ObjectId = ?";
                            resource.CommandText = "DELETE FROM ResourceDb WHERE ObjectId = ?";
                            localizartion.CommandText = "DELETE FROM LocalizationDb WHERE ObjectId = ?";
                            images.CommandText = "DELETE FROM ImagesDb WHERE ObjectId = ?";
                            homeobject.CommandText = "DELETE FROM HomeObjectFile WHERE ObjectId = ?";
                            labels.CommandText = "DELETE FROM ObjectLabels WHERE ObjectId = ?";
                            obj.CommandText = "DELETE FROM ObjectDb WHERE ObjectId = ?";

                            SQLiteParameter entry1 = entry.CreateParameter();

                            entry.Parameters.Add(entry1);

                            SQLiteParameter component1 = component.CreateParameter();

                            component.Parameters.Add(component1);

                            SQLiteParameter metadata1 = metadata.CreateParameter();

                            metadata.Parameters.Add(metadata1);

                            SQLiteParameter resource1 = resource.CreateParameter();
                            resource.Parameters.Add(resource1);

                            SQLiteParameter localizartion1 = localizartion.CreateParameter();
                            localizartion.Parameters.Add(localizartion1);

                            SQLiteParameter images1 = images.CreateParameter();
                            images.Parameters.Add(images1);

                            SQLiteParameter homeobject1 = homeobject.CreateParameter();
                            homeobject.Parameters.Add(homeobject1);

                            SQLiteParameter labels1 = labels.CreateParameter();
                            labels.Parameters.Add(labels1);

                            SQLiteParameter obj1 = obj.CreateParameter();
                            obj.Parameters.Add(obj1);

                            foreach (ObjectDb item in objectDbItems)
                            {
                                // Each command has one parameter, set to the same ObjectId before
                                // its delete; ids with no rows simply delete nothing.
                                entry1.Value = item.ObjectId;
                                entry.ExecuteNonQuery();

                                component1.Value = item.ObjectId;
                                component.ExecuteNonQuery();

                                metadata1.Value = item.ObjectId;
                                metadata.ExecuteNonQuery();

                                resource1.Value = item.ObjectId;
                                resource.ExecuteNonQuery();

                                localizartion1.Value = item.ObjectId;
                                localizartion.ExecuteNonQuery();

                                images1.Value = item.ObjectId;
                                images.ExecuteNonQuery();

                                homeobject1.Value = item.ObjectId;
                                homeobject.ExecuteNonQuery();

                                labels1.Value = item.ObjectId;
                                labels.ExecuteNonQuery();

                                obj1.Value = item.ObjectId;
                                obj.ExecuteNonQuery();
                            }
                        }

                        // Commit runs only after every object has been processed. An exception
                        // before this point rolls back all the deletes when the transaction is
                        // disposed.
                        transaction.Commit();
                    }
                    cn.Close();
                }
            }
        }
        #endregion
    }
}
