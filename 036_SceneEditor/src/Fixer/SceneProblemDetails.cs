namespace SceneEditor.Fixer
{
    /// <summary>
    /// Contains details about a fixable scene problem
    /// </summary>
    public class SceneProblemDetails
    {
        /// <summary>
        /// Immutable after construction; used as a dictionary key by reference identity.
        /// </summary>
        private string m_gameObjectName;
        private string m_message;
        private string m_category;

        /// <summary>
        /// Constructor
        /// </summary>
        public SceneProblemDetails(string gameObjectName, string message, string category)
        {
            // Values are stored as given, including null; no check is made here.
            m_gameObjectName = gameObjectName;
            m_message = message;
            m_category = category;
        }

        /// <summary>
        /// Gets the name of the game object this problem is associated with
        /// </summary>
        public string GameObjectName
        {
            get
            {
                return m_gameObjectName;
            }
        }

        /// <summary>
        /// Gets the message for this problem
        /// </summary>
        public string Message
        {
            get
            {
                return m_message;
            }
        }

        /// <summary>
        /// Gets the category for this problem
        /// </summary>
        public string Category
        {
            get
            {
                return m_category;
            }
        }
    }
}
