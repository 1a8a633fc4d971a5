using Home.Scripting.Attributes;
namespace LanvalioApi.Data.Object.Components
{
	/// <summary>
	/// The FurnitureComponent class contains
	/// FurnitureComponent data.
	/// </summary>
	/// <summary>
    /// Accesses the Object's Furniture component.
    /// <example>
    /// This example shows how to set the interest and cursor volume values
    /// to 0.15.
    /// <code language="python" src="Examples/furniture_example.py"/>
    /// </example>
    /// </summary>
    [LANVALIOLibrary("Object")]
    [LanvalioVersion("1.60")]
    [LanvalioClassDoc("FurnitureComponent", "Provides information about a furniture component")]
    [LanvalioSeeAlso(
        typeof(HomeObject))]
    [LanvalioExample("Examples/furniture_example.py")]
    [LanvalioAuthor("author@company.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class FurnitureComponent : ObjectComponent
    {
        /// <summary>
        /// Internal constructor.
        /// You should not need to call this constructor yourself.  It will be
        /// setup internally as needed.
        /// </summary>
        /// <param name="component">The component node to read from.</param>
        internal FurnitureComponent(Home.Object.ObjectComponent component, HomeObject objectDef)
            : base(component, objectDef)
        {
        }

        #region Properties

        /// <summary>
        /// Gets and sets the furniture metadata item
        /// </summary>
        [LanvalioPropertyDoc("Furniture", "Gets and sets the furniture metadata item")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Furniture
        {
            get
            {
                return m_objectDef.Object.Metadata.GetData("furniture");
            }
            set
            {
                // Validation happens first, so an invalid value throws and leaves the stored
                // metadata unchanged.
                if (!ObjectAnnotationsHelper.ValidateValue(m_objectDef.Object, m_objectDef.MetadataAnnotations, "furniture", value))
                {
                    string e = string.Format("Failed to set furniture, the value {0} is not valid for this type", value);
                    throw new System.Exception(e);
                }
                m_objectDef.Object.Metadata.SetData("furniture", value);
            }
        }
        #endregion
    }
}
