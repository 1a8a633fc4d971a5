using System;
using System.Collections.Generic;

namespace Home.Object.Templates.Exceptions
{
    /// <summary>
    /// A template file that could not be loaded, and why
    /// </summary>
    public class TemplateLoadError
    {
        private string m_path;
        private string m_message;

        public TemplateLoadError(string path, string message)
        {
            m_path = path;
            m_message = message;
        }

        public string Path
        {
            get { return m_path; }
        }

        /// <summary>
        /// The template path and the reason, for the output window
        /// </summary>
        public string Message
        {
            get { return string.Format("{0}: {1}", m_path, m_message); }
        }
    }

    /// <summary>
    /// Thrown by LoadTemplates after every readable template is loaded, when some could not be
    /// </summary>
    public class TemplateLoadException : Exception
    {
        private List<TemplateLoadError> m_errors;

        public TemplateLoadException(List<TemplateLoadError> errors) :
            base(string.Format("{0} template(s) failed to load", errors.Count))
        {
            m_errors = errors;
        }

        public List<TemplateLoadError> TemplateLoadErrors
        {
            get { return m_errors; }
        }
    }
}
