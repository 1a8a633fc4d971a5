using Home.Scripting.Attributes;
namespace LanvalioApi.Data.Object.Components
{
	/// <summary>
	/// The GameLaunchComponent class contains
	/// GameLaunchComponent data.
	/// </summary>
	/// <summary>
    /// Accesses the Object's GameLaunch component information
    /// <example>
    /// This example shows how to retrieve the TitleId, and set the second language CommunicationId 
    /// <code language="python" src="Examples/game_launch_example.py"/>
    /// </example>
    /// </summary>
    [LANVALIOLibrary("Object")]
    [LanvalioVersion("1.60")]
    [LanvalioClassDoc("GameLaunchComponent", "Provides information about a game_launch component")]
    [LanvalioSeeAlso(
        typeof(HomeObject))]
    [LanvalioExample("Examples/game_launch_example.py")]
    [LanvalioAuthor("author@company.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class GameLaunchComponent : ObjectComponent
    {
        /// <summary>
        /// Internal constructor.
        /// You should not need to call this constructor yourself.  It will be
        /// setup internally as needed.
        /// </summary>
        /// <param name="component">The component node to read from.</param>
        internal GameLaunchComponent(Home.Object.ObjectComponent component, HomeObject objectDef)
            : base(component, objectDef)
        {
        }

        #region Properties

        /// <summary>
        /// Gets and sets the communication_id metadata item
        /// </summary>
        [LanvalioPropertyDoc("CommunicationId", "Gets and sets the communication_id metadata item")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string CommunicationId
        {
            get
            {
                return m_objectDef.Object.Metadata.GetData("communication_id");
            }
            set
            {
                // Throws before anything is stored, so an invalid communication_id leaves the
                // existing value in place.
                if (!ObjectAnnotationsHelper.ValidateValue(
                    m_objectDef.Object, m_objectDef.MetadataAnnotations, "communication_id", value))
                {
                    string e = string.Format(
                        "Failed to set communication_id, the value {0} is not valid for this type", value);
                    throw new System.Exception(e);
                }

                m_objectDef.Object.Metadata.SetData("communication_id", value);
            }
        }

        /// <summary>
        /// Gets and sets the title_id metadata item
        /// </summary>
        [LanvalioPropertyDoc("TitleId", "Gets and sets the title_id metadata item")]
        [LanvalioVersion("1.60")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string TitleId
        {
            get
            {
                return m_objectDef.Object.Metadata.GetData("title_id");
            }
            set
            {
                // Checked in the same way as communication_id, so an invalid title_id also leaves
                // the stored metadata untouched.
                if (!ObjectAnnotationsHelper.ValidateValue(
                    m_objectDef.Object, m_objectDef.MetadataAnnotations, "title_id", value))
                {
                    string e = string.Format(
                        "Failed to set title_id, the value {0} is not valid for this type", value);
                    throw new System.Exception(e);
                }

                m_objectDef.Object.Metadata.SetData("title_id", value);
            }
        }
        #endregion
    }
}
