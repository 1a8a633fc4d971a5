using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioExternalDataAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class LanvalioExternalDataAttribute : Attribute
    {
        /// <summary>
        /// the identifier
        /// </summary>
        private string m_identifier;

        /// <summary>
        /// The m_filepath.
        /// </summary>
        private string m_filepath;

        /// <summary>
        /// The m_transform.
        /// </summary>
        private string m_transform;

        /// <summary>
        /// The m_help transform.
        /// </summary>
        private string m_helpTransform;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioExternalDataAttribute"/> class.
        /// </summary>
        /// <param name="identifier">
        /// The identifier.
        /// </param>
        /// <param name="filepath">
        /// The filepath.
        /// </param>
        /// <param name="transform">
        /// The transform.
        /// </param>
        public LanvalioExternalDataAttribute(string identifier, string filepath, string transform)
        {
            // This overload leaves the help stylesheet null.
            this.m_identifier = identifier;
            this.m_filepath = filepath;
            this.m_transform = transform;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioExternalDataAttribute"/> class.
        /// </summary>
        /// <param name="identifier">
        /// The identifier.
        /// </param>
        /// <param name="filepath">
        /// The filepath.
        /// </param>
        /// <param name="transform">
        /// The transform.
        /// </param>
        /// <param name="helpTransform">
        /// The help transform.
        /// </param>
        public LanvalioExternalDataAttribute(string identifier, string filepath, string transform, string helpTransform)
        {
            // AllowMultiple is set, so one class may carry several external data entries
            // distinguished by identifier.
            this.m_identifier = identifier;
            this.m_filepath = filepath;
            this.m_transform = transform;
            this.m_helpTransform = helpTransform;
        }

        /// <summary>
        /// Gets or sets Identifier.
        /// </summary>
        public string Identifier
        {
            get
            {
                // The identifier is the key that links the data to its transform when a type is
                // rendered.
                return this.m_identifier;
            }

            set
            {
                this.m_identifier = value;
            }
        }

        /// <summary>
        /// Gets or sets Filepath.
        /// </summary>
        public string Filepath
        {
            get
            {
                // Stored as given; the path is neither resolved nor checked here.
                return this.m_filepath;
            }

            set
            {
                this.m_filepath = value;
            }
        }

        /// <summary>
        /// Gets or sets Stylesheet.
        /// </summary>
        public string Stylesheet
        {
            get
            {
                // Stylesheet reads the field named m_transform, so the two names must be kept in
                // step.
                return this.m_transform;
            }

            set
            {
                this.m_transform = value;
            }
        }

        /// <summary>
        /// Gets or sets HelpStylesheet.
        /// </summary>
        public string HelpStylesheet
        {
            get
            {
                // Null unless the four-argument constructor set it.
                return this.m_helpTransform;
            }

            set
            {
                this.m_helpTransform = value;
            }
        }
    }
}
