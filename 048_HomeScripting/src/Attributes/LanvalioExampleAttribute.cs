using System;

namespace Home.Scripting.Attributes
{
    /// <summary>
    /// The class LanvalioExampleAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum)]
    public class LanvalioExampleAttribute : Attribute
    {
        /// <summary>
        /// The m_filepath.
        /// </summary>
        private string m_filepath;

        /// <summary>
        /// The m_editor.
        /// </summary>
        private LanvalioEditor m_editor;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioExampleAttribute"/> class.
        /// </summary>
        /// <param name="filepath">
        /// The filepath.
        /// </param>
        public LanvalioExampleAttribute(string filepath)
        {
            // Without an explicit editor the example defaults to ObjectEditor.
            this.m_filepath = filepath;
            this.m_editor = LanvalioEditor.ObjectEditor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioExampleAttribute"/> class.
        /// </summary>
        /// <param name="filepath">
        /// The filepath.
        /// </param>
        /// <param name="editor">
        /// The editor.
        /// </param>
        public LanvalioExampleAttribute(string filepath, LanvalioEditor editor)
        {
            this.m_filepath = filepath;
            // The editor is stored as given, so any LanvalioEditor value, including an undefined one,
            // is accepted.
            this.m_editor = editor;
        }

        /// <summary>
        /// Gets or sets Filepath.
        /// </summary>
        public string Filepath
        {
            get
            {
                // The path is returned unchanged; it is never checked for existence.
                return this.m_filepath;
            }

            set
            {
                this.m_filepath = value;
            }
        }

        /// <summary>
        /// Gets or sets Editor.
        /// </summary>
        public LanvalioEditor Editor
        {
            get
            {
                return this.m_editor;
            }

            set
            {
                this.m_editor = value;
            }
        }
    }
}
