/*
 * Exposes a loaded object definition to scripts as a HomeObject, along with a static helper that
 * checks metadata values against schema annotations. The constructor wraps each definition
 * component through ObjectComponentFactory. It also loads three territory-keyed metadata maps
 * (entitlement, category and product IDs) into LanvalioDictionary instances whose ValueChanged
 * handlers check length and write edits back into the definition's metadata. Other members either
 * pass through to the definition for resources, localised items and saving, or hand the whole
 * object to the static Validator, Packager and Collect classes. Package always runs Validate first
 * and stops if it fails.
 */
using System;
using Home.Object;
using System.Collections.Generic;
using LanvalioApi.Core.Collections;
using Home.Scripting.Attributes;
using Home.Scripting;
using System.Xml;
using Home.Validation.Object;
using System.Linq;

using LanvalioApi.Data.Validator;
using LanvalioApi.Data.Reporting;


namespace LanvalioApi.Data.Object
{
    #region HomeObject

    /// <summary>
    /// Component wrappers and the three ID dictionaries are built once in the constructor and kept
    /// for the object's lifetime, so repeated reads return the same wrappers rather than fresh
    /// ones.
    /// </summary>
    [LANVALIOLibrary("Object")]
    [LanvalioSeeAlso(typeof(ObjectManager), typeof(ObjectComponent))]
    [LanvalioClassDoc("HomeObject", "Provides information about an object loaded through the ObjectManager class. Allows an object's data to be viewed and edited.")]
    [LanvalioVersion("1.60")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioAuthor("author_one@studio.example")]
    [LanvalioTest("Tests/object_manager_test.py")]
    [LanvalioExample("Examples/object_manager_example.py")]
    public class HomeObject
    {
        /// <summary>
        /// Local name and namespace of the schema complex type whose annotations are loaded into
        /// MetadataAnnotations; the constructor combines them into one XmlQualifiedName.
        /// </summary>
        private const string m_catalogueEntryType = "catalogueEntryType";
        private const string m_objectCatalogueNamespace = "http://home.soltaza.net/schema/objectcatalogue";
        /// <summary>
        /// Attribute name passed to SetData with the edited dictionary key whenever an ID value
        /// changes.
        /// </summary>
        private const string m_idAttributeName = "territory";
        /// <summary>
        /// Metadata type keys for the three ID kinds; each is used both to read the initial
        /// dictionary and to write changes back, so reads and writes target the same metadata type.
        /// </summary>
        private const string m_entitlementKey = "entitlement_id";
        private const string m_categoryKey = "category_id";
        private const string m_productKey = "product_id";

        private readonly IObjectDef m_objectDef;
        /// <summary>
        /// Component wrappers keyed by the definition's own component keys; filled once in the
        /// constructor and not changed afterwards by this class.
        /// </summary>
        private readonly Dictionary<string, ObjectComponent> m_components;
        private readonly ObjectAnnotations m_metadataAnnotations;
        /// <summary>
        /// Territory-keyed ID maps, each built from a fresh map of the matching metadata, with a
        /// handler that pushes later edits back into m_objectDef.Metadata.
        /// </summary>
        private readonly LanvalioDictionary<string, string> m_entitlementIds;
        private readonly LanvalioDictionary<string, string> m_categoryIds;
        private readonly LanvalioDictionary<string, string> m_productIds;

        public HomeObject( IObjectDef objectDef )
        {
            m_objectDef = objectDef;
            m_components = new Dictionary<string, ObjectComponent>();

            // Each component is wrapped according to its Type string; types the factory does not
            // list still get a base ObjectComponent wrapper.
            foreach( string componentKey in m_objectDef.Components.Keys )
            {
                Home.Object.ObjectComponent component = m_objectDef.Components[ componentKey ];
                ObjectComponent newComponent = ObjectComponentFactory.CreateComponent( component.Type, component, this );
                if( null != newComponent )
                {
                    m_components[ componentKey ] = newComponent;
                }
            }

            {
                // The annotations come from the schema registry's complex type for this qualified
                // name, not from the object's own data.
                XmlQualifiedName annotationType = new XmlQualifiedName( m_catalogueEntryType, m_objectCatalogueNamespace );
                m_metadataAnnotations = new ObjectAnnotations( Pridaren.Dom.DomSchemaRegistry.GetComplexType( annotationType ) );

                // Handlers are attached only after each dictionary has been filled from existing
                // metadata, so loading the initial values is not treated as an edit and does not
                // run the length checks.
                m_entitlementIds = CreateLanvalioDictionaryForType( m_entitlementKey );
                m_entitlementIds.ValueChanged += new LanvalioDictionary<string, string>.ValueChangedDel(EntitlementIdChanged);

                m_categoryIds = CreateLanvalioDictionaryForType(m_categoryKey);
                m_categoryIds.ValueChanged += new LanvalioDictionary<string, string>.ValueChangedDel(CategoryIdChanged);

                m_productIds = CreateLanvalioDictionaryForType(m_productKey);
                m_productIds.ValueChanged += new LanvalioDictionary<string, string>.ValueChangedDel(ProductIdChanged);
            }
        }

        public IObjectDef Object
        {
            get { return m_objectDef; }
        }

        internal ObjectAnnotations MetadataAnnotations
        {
            get { return m_metadataAnnotations; }
        }

        /// <summary>
        /// Builds a territory map for one metadata type. Only attributed items are kept, keyed by
        /// their attribute value, and plain items are skipped. When two items share an attribute
        /// value the later one overwrites the earlier: two items attributed X with values A then B
        /// leave X mapped to B. An object with no items of the type yields an empty map.
        /// </summary>
        private Dictionary<string, string> GetMetadataDictionaryForType( string type )
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            IEnumerable<ObjectMetadataItem> metaItemList = m_objectDef.Metadata.GetItems( type );
            foreach( ObjectMetadataItem metaItem in metaItemList )
            {
                AttributedObjectMetadataItem attributeMetaItem = metaItem as AttributedObjectMetadataItem;
                if( null != attributeMetaItem )
                {
                    map[ attributeMetaItem.AttributeValue ] = attributeMetaItem.Value;
                }
            }
            return map;
        }

        /// <summary>
        /// The underlying map is built new on each call, so each ID kind gets its own separate
        /// storage.
        /// </summary>
        private LanvalioDictionary<string, string> CreateLanvalioDictionaryForType( string type )
        {
            Dictionary<string, string> metadataDictionary = GetMetadataDictionaryForType( type );

            return new LanvalioDictionary<string, string>( false, metadataDictionary );
        }

        /// <summary>
        /// Handler for edits to EntitlementId. It rejects values longer than 31 characters by
        /// throwing before anything is written, so a too-long ID never reaches the metadata; a
        /// 31-character value passes and a 32-character one throws. The edited key becomes the
        /// attribute value, so changing key X writes the entitlement_id item attributed X.
        /// </summary>
        void EntitlementIdChanged( string key, object newValue, LanvalioDictionary<string, string> dictionary )
        {
            if( newValue.ToString().Length > 31 )
            {
                throw new ArgumentException( String.Format( "Entitlement ID's cannot be longer than: {0}", 31 ) );
            }

            m_objectDef.Metadata.SetData( m_entitlementKey, newValue.ToString(), m_idAttributeName, key );
        }

        /// <summary>
        /// Same pattern as EntitlementIdChanged but for category_id, with a 55-character limit; a
        /// 56-character value throws ArgumentException and SetData is not called.
        /// </summary>
        void CategoryIdChanged( string key, object newValue, LanvalioDictionary<string, string> dictionary )
        {
            if( newValue.ToString().Length > 55 )
            {
                throw new ArgumentException( String.Format( "Category ID's cannot be longer than: {0}", 55 ) );
            }

            m_objectDef.Metadata.SetData( m_categoryKey, newValue.ToString(), m_idAttributeName, key );
        }

        /// <summary>
        /// Same pattern for product_id, with a 47-character limit.
        /// </summary>
        void ProductIdChanged( string key, object newValue, LanvalioDictionary<string, string> dictionary )
        {
            if( newValue.ToString().Length > 47 )
            {
                throw new ArgumentException( String.Format( "Product ID's cannot be longer than: {0}", 47 ) );
            }

            m_objectDef.Metadata.SetData( m_productKey, newValue.ToString(), m_idAttributeName, key );
        }

        [LanvalioPropertyDoc("Uuid", "Gets the uuid of the object")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioVersion("1.60")]
        public Uuid Uuid
        {
            // A new Uuid wrapper is built from the definition's uuid on each read.
            get { return new Uuid( m_objectDef.Uuid ); }
        }

        [LanvalioPropertyDoc("Name", "Gets the name of the object")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Name
        {
            // The name is not stored here; it is looked up from the ObjectManager singleton by
            // uuid on every read, so it reflects whatever that manager currently reports.
            get { return Home.Object.ObjectManager.Instance.GetObjectName( m_objectDef.Uuid ); }
        }

        [LanvalioPropertyDoc("Components", "Returns the object's components as a LanvalioDictionary keyed component name to ObjectComponent")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public LanvalioDictionary<string, ObjectComponent> Components
        {
            // A new LanvalioDictionary is built over the internal map on each read. Callers get the
            // same component wrappers, but not the same dictionary instance.
            get { return new LanvalioDictionary<string, ObjectComponent>( false, m_components ); }
        }

        [LanvalioMethodDoc("Validate", "Validates the object")]
        [return: LanvalioReturnValueDoc("bool", "Returns true if the object passed validations")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_one@studio.example")]
        public bool Validate( [LanvalioParameterDoc("validatorOutput", "The delegate to call when ever a validation message is output")] MessageOutput validatorOutput )
        {
            bool result = false;
            try
            {
                // The output delegate is attached to the static OutputMessage event only for this
                // call and detached in finally even when validation throws, so it does not keep
                // receiving messages from later validations. Because the event is static, any
                // other delegate attached at the same moment also receives these messages.
                Validator.Validator.OutputMessage += validatorOutput;

                // ValidateObject receives this wrapper rather than the raw definition, so it sees
                // the components and ID dictionaries built in the constructor.
                result = Validator.Validator.ValidateObject( this );
            }
            catch( Exception e )
            {
                throw e;
            }
            finally
            {
                Validator.Validator.OutputMessage -= validatorOutput;
            }
            return result;
        }

        [LanvalioMethodDoc("Package", "Packages the object")]
        [return: LanvalioReturnValueDoc("bool", "Returns true if the object passed validations and packaged successfully")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_one@studio.example")]
        public bool Package( [LanvalioParameterDoc("validatorOutput", "The delegate to call when ever a validation message is output")] MessageOutput validatorOutput, [LanvalioParameterDoc("packagerOutput", "The delegate to call when ever a packager message is output")] MessageOutput packagerOutput )
        {
            // Validation runs first with the validator delegate; if it fails, Package returns
            // false and the packager is never called or given packagerOutput.
            if ( !this.Validate( validatorOutput ) )
	        {
		        return false;
	        }

            bool result = false;
            try
            {
                // As in Validate, the packager delegate is attached to the static event only while
                // PackageObject runs and is removed in finally.
                Packager.Packager.OutputMessage += packagerOutput;

                result = Packager.Packager.PackageObject( this );
            }
            catch ( Exception e )
            {
                throw e;
            }
            finally
            {
                Packager.Packager.OutputMessage -= packagerOutput;
            }
            return result;
        }

        [LanvalioMethodDoc("Save", "Saves any changes made to the object to disc")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_one@studio.example")]
        public void Save()
        {
            // Edits made through this class are applied to m_objectDef; Save is the only member
            // here that calls ForceWrite on it.
            m_objectDef.ForceWrite( true, true, true, true, true );
        }

        [LanvalioPropertyDoc("EntitlementId", "Gets a LanvalioDictionary of the entitlement_id metadata for the object keyed by territory")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public LanvalioDictionary<string, string> EntitlementId
        {
            // The same instance is returned on every read, so edits made through it always reach
            // EntitlementIdChanged; CategoryId and ProductId below behave the same way.
            get { return m_entitlementIds; }
        }

        [LanvalioPropertyDoc("CategoryId", "Gets a LanvalioDictionary of the category_id metadata for the object keyed by territory")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public LanvalioDictionary<string, string> CategoryId
        {
            get { return m_categoryIds; }
        }

        [LanvalioPropertyDoc("ProductId", "Gets a LanvalioDictionary of the product_id metadata for the object keyed by territory")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public LanvalioDictionary<string, string> ProductId
        {
            get { return m_productIds; }
        }

        [LanvalioMethodDoc("GetResources", "Get all resources associated with this object")]
        [return: LanvalioReturnValueDoc("List<ObjectResource> ", "The resources associated with this object")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public List<ObjectResource> GetResources()
        {
            // Each call builds a new list of new ObjectResource wrappers, so adding to or removing
            // from the returned list does not change the object; AddResource and RemoveResource
            // do.
            List<ObjectResource> resourceWrappers = new List<ObjectResource>();
            foreach ( Home.Object.ObjectLocalResource resource in m_objectDef.Resources )
            {
                resourceWrappers.Add( new ObjectResource( resource ) );
            }

            return resourceWrappers;
        }

        [LanvalioMethodDoc("GetResources", "Get the resources of the specified type associated with this object")]
        [return: LanvalioReturnValueDoc("List<ObjectResource> ", "The resources of the specified type associated with this object")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public List<ObjectResource> GetResources( [LanvalioParameterDoc("type", "the identifier for resource type")] string type )
        {
            List<ObjectResource> resourceWrappers = new List<ObjectResource>();
            // Same as the overload above, but limited to the resources the definition returns for
            // the given type.
            foreach ( Home.Object.ObjectLocalResource resource in m_objectDef.GetResources( type ) )
            {
                resourceWrappers.Add( new ObjectResource( resource ) );
            }

            return resourceWrappers;
        }

        [LanvalioMethodDoc("AddResource", "Add a resource to the object")]
        [return: LanvalioReturnValueDoc("ObjectResource", "The new object resource")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public ObjectResource AddResource( [LanvalioParameterDoc("name", "The name of the resource")] string name, [LanvalioParameterDoc("type", "The identifier for resource type")] string type, [LanvalioParameterDoc("filepath", "The filepath to the resource")] string filepath )
        {
            // Resource names must be unique per object: an existing resource with the same name
            // makes this throw before anything is created.
            if( null != m_objectDef.GetResource( name ) )
            {
                string errorMessage = String.Format( "Failed to add resource '{0}' to object '{1}', a resource with this name already exists", name, this.Name );
                throw new Exception( errorMessage );
            }

            // The local resource is built against m_objectDef and then added through the wrapper's
            // Resource, so the returned wrapper refers to the same resource the definition now
            // holds.
            Home.Object.ObjectLocalResource resource = new Home.Object.ObjectLocalResource( name, type, filepath, false, m_objectDef );
            ObjectResource resourceWrapper = new ObjectResource(resource);
            if ( null != resourceWrapper )
            {
                m_objectDef.AddLocalResource( resourceWrapper.Resource );
            }
            
            return resourceWrapper;
        }

        [LanvalioMethodDoc("RemoveResource", "Remove a resource from the object")]
        [LanvalioVersion("1.65")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public void RemoveResource( [LanvalioParameterDoc("resource", "the object resource to remove")] ObjectResource resource )
        {
			// A null wrapper is ignored rather than causing an exception.
			if( null != resource )
			{
				m_objectDef.RemoveResource( resource.Resource );
			}
        }

        [LanvalioPropertyDoc("Dependencies", "Gets a list of paths to the object dependencies")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string[] Dependencies
        {
            // Dependencies are collected again on each read by passing this object to
            // Collect.CollectObject; nothing is cached here.
            get { return LanvalioApi.Data.Collect.Collect.CollectObject( this ); }
        }

        #region Localisation

        [LanvalioMethodDoc("GetLocalisationItems", "Get all localisation items")]
        [return: LanvalioReturnValueDoc("List<LocalisationItem> ", "The localisation items associated with this object")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public List<LocalisationItem> GetLocalisationItems()
        {
            // Each localised item is wrapped in a new LocalisationItem; the list is a snapshot,
            // and changing it does not add or remove items.
            List<LocalisationItem> items = new List<LocalisationItem>();
            foreach( Home.Object.ObjectLocalisedItem localisedItem in m_objectDef.LocalisedItems )
            {
                items.Add( new LocalisationItem( localisedItem ) );
            }

            return items;
        }

        [LanvalioMethodDoc("GetLocalisationItem", "Get the localisation item")]
        [return: LanvalioReturnValueDoc("LocalisationItem", "The localisation items associated with this key")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public LocalisationItem GetLocalisationItem( [LanvalioParameterDoc("key", "The key reference")] string key )
        {
            // Returns null rather than throwing when no item has this key; AddLocalisationItem
            // relies on this to detect duplicates.
            Home.Object.ObjectLocalisedItem item = m_objectDef.GetLocalisedItem( key );
            if ( null != item )
            {
                return new LocalisationItem( item );
            }

            return null;
        }

        [LanvalioMethodDoc("CreateLocalisationItem", "")]
        [return: LanvalioReturnValueDoc("LocalisationItem", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public LocalisationItem AddLocalisationItem( [LanvalioParameterDoc("reference", "")] string reference )
        {
            // References must be unique, so an existing item makes this throw. The new item is
            // first created by the definition and then added to it, in that order.
            if ( null != this.GetLocalisationItem( reference ) )
            {
                throw new Exception( string.Format( "Localisation item already exists for reference : \"{0}\"", reference ) );
            }

            Home.Object.ObjectLocalisedItem item = m_objectDef.CreateLocalisedItem( reference );
            m_objectDef.AddLocalisedItem( item );

            return new LocalisationItem( item );
        }

        [LanvalioMethodDoc("RemoveLocalisationItem", "")]
        [LanvalioVersion("1.75")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioAuthor("author_two@studio.example")]
        public void RemoveLocalisationItem( [LanvalioParameterDoc("item", "")] LocalisationItem item )
        {
            // Removal uses the underlying item held by the wrapper, so a wrapper from
            // GetLocalisationItem or GetLocalisationItems can be passed in directly.
            m_objectDef.RemoveLocalisedItem( item.Data );
        }

        #endregion
    };

    #endregion

    #region ObjectAnnotationsHelper

    /// <summary>
    /// Static checks of a single metadata value against the schema annotations of its type, with
    /// the object definition used for localised lookups.
    /// </summary>
    internal static class ObjectAnnotationsHelper
    {
        /// <summary>
        /// Rules apply in order. An empty value is accepted outright when the type is marked
        /// RemoveEmpty. A localised type is then decided only by ValidateLocalised, skipping the
        /// enumeration check. An enumeration type must match one of its listed values, and anything
        /// else is accepted. For example, a localised type with value greeting passes only if the
        /// definition has a localised item referenced greeting.
        /// </summary>
        public static bool ValidateValue( IObjectDef objectDef, ObjectAnnotations annotations, string type, object value )
        {
            if ( annotations.RemoveEmpty( type ) && string.IsNullOrEmpty( value.ToString() ) )
            {
                return true;
            }

            if ( annotations.IsLocalised( type ) )
            {
                return ValidateLocalised( objectDef, type, value.ToString() );
            }

            if ( annotations.IsEnumeration( type ) && !ValidateEnum( annotations, type, value.ToString() ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty value passes; otherwise the value must be the reference of an existing
        /// localised item on the definition.
        /// </summary>
        private static bool ValidateLocalised( IObjectDef objectDef, string type, string value )
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            if ( null != objectDef.GetLocalisedItem( value ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matching uses ordinary string equality, so it is exact and case-sensitive: Red does not
        /// match red. An empty enumeration list rejects every value.
        /// </summary>
        private static bool ValidateEnum( ObjectAnnotations annotations, string type, string value )
        {
            IEnumerable<string> enumList = annotations.Enumerations[ type ];
            foreach ( string enumValue in enumList )
            {
                if (value == enumValue)
                {
                    return true;
                }
            }

            return false;
        }
    };

    #endregion
}
