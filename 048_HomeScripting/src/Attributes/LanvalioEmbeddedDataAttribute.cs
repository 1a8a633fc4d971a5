using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioEmbeddedDataAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class LanvalioEmbeddedDataAttribute : Attribute
    {
        /// <summary>
        /// The m_identifier.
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
        /// The m_assembly name.
        /// </summary>
        private string m_assemblyName;

        /// <summary>
        /// The m_help transform.
        /// </summary>
        private string m_helpTransform;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioEmbeddedDataAttribute"/> class.
        /// </summary>
        /// <param name="assemblyName">
        /// The assembly name.
        /// </param>
        /// <param name="identifier">
        /// The identifier.
        /// </param>
        /// <param name="filepath">
        /// The filepath.
        /// </param>
        /// <param name="transform">
        /// The transform.
        /// </param>
        public LanvalioEmbeddedDataAttribute(string assemblyName, string identifier, string filepath, string transform)
        {
            // This overload leaves the help stylesheet null, so readers must treat HelpStylesheet
            // as optional.
            this.m_assemblyName = assemblyName;
            this.m_identifier = identifier;
            this.m_filepath = filepath;
            this.m_transform = transform;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioEmbeddedDataAttribute"/> class.
        /// </summary>
        /// <param name="assemblyName">
        /// The assembly name.
        /// </param>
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
        public LanvalioEmbeddedDataAttribute(string assemblyName, string identifier, string filepath, string transform, string helpTransform)
        {
            // AllowMultiple is set on this attribute, so a class may carry several entries; they
            // are told apart by Identifier.
            this.m_assemblyName = assemblyName;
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
                // Identifier keys the attached data, so two entries on one class with the same
                // identifier would collide wherever data is keyed by it.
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
                // The path is kept as given; nothing here resolves it or checks that it exists.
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
                // Stylesheet exposes the field named m_transform; the property and field names
                // differ, so rename them together.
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
                // Null when the four-argument constructor was used.
                return this.m_helpTransform;
            }

            set
            {
                this.m_helpTransform = value;
            }
        }

        /// <summary>
        /// Gets or sets AssemblyName.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                // Names the assembly that holds the embedded resource; it is stored as given and
                // never checked here.
                return this.m_assemblyName;
            }

            set
            {
                this.m_assemblyName = value;
            }
        }
    }
}
