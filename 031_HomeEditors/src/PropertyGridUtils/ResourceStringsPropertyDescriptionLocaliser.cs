using System.Text;
using System.Resources;
using System.Globalization;

namespace Home.Editors.PropertyGridUtils
{
    /// <summary>
    /// Implements IPropertyDescriptionLocaliser, using a ResourceManager
    /// as its source of localisation.
    /// </summary>
    class ResourceStringsPropertyDescriptionLocaliser : IPropertyDescriptionLocaliser
    {
        private ResourceManager _resMan;

        /// <summary>
        /// Pass in a ResourceManger that is ready to provide localisations.
        /// </summary>
        public ResourceStringsPropertyDescriptionLocaliser( ResourceManager resMan)
        {
            _resMan = resMan;
        }

        #region IPropertyDescriptionLocaliser Members
        /// <summary>
        /// Localise each token using the ResourceManager get the string.
        /// </summary>
        public string Localise( string token )
        {
            // The lookup uses the UI culture at call time, so a culture change takes effect on the
            // next read. An unknown token gives null from GetString, so the token itself is returned.
            return _resMan.GetString( token, CultureInfo.CurrentUICulture ) ?? token;
        }
        #endregion
    }
}
