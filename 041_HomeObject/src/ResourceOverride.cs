using System;
using System.Text.RegularExpressions;
using Home.Core;
using System.IO;

namespace Home.Object
{
    /// <summary>
    /// Class representing a single override of a resource, specifying the minimum age, parental
    /// control level and locale a user must have for their override of the resource to be valid, and
    /// the filename.
    /// </summary>
    public class ResourceOverride
    {
        #region Fields

        /// <summary>
        /// The comparison with the user's age is inclusive: an age equal to MinAge is allowed.
        /// </summary>
        private int m_minAge; //Minimum age value, if the users age meets this they are allowed the override.
        private int m_parentalControlLevel; //Parental control level integer, if the users level is equal to or greater than this they are allowed the override.
        /// <summary>
        /// Only "*" is translated. Other characters reach the regex as written, so "." matches any
        /// character.
        /// </summary>
        private string m_locale; //Locale - this is a string that can be a wildcard expression e.g; * or en-* - this means if the user options locale matches this they can have the override.
        private string m_filename; //Filename of the override resource.

        #endregion //Fields

        #region Accessors

        /// <summary>
        /// Accessor function for changing or getting the min age for the override.
        /// </summary>
        public int MinAge
        {
            set { m_minAge = value; }
            get { return m_minAge; }
        }

        /// <summary>
        /// Accessor function for changing or getting the parental control level for the override.
        /// </summary>
        public int ParentalControlLevel
        {
            set { m_parentalControlLevel = value; }
            get { return m_parentalControlLevel; }
        }

        /// <summary>
        /// Accessor function for changing or getting the locale.
        /// </summary>
        public string Locale
        {
            set { m_locale = value; }
            get { return m_locale; }
        }
        
        /// <summary>
        /// Accessor function for changing or getting the filename for the override.
        /// </summary>
        public string Filename
        {
            // The setter stores a build-relative path. It strips one leading separator and removes
            // the build-folder prefix from rooted paths.
            set
            {
                string unixPath = PathUtils.Simplify(value);

                // Only a single leading slash or backslash is removed, so "/a/b" becomes "a/b".
                if (unixPath.StartsWith("\\") || unixPath.StartsWith("/"))
                {
                    unixPath = unixPath.Substring(1);
                }

                // A drive-rooted path must lie inside the build folder, compared in lower case.
                // Any other rooted path throws InvalidOperationException.
                if (Path.IsPathRooted(unixPath))
                {
                    string buildFolder = ObjectManager.BuildFolder.ToLower();
                    if (unixPath.ToLower().StartsWith(buildFolder))
                    {
                        // The stored value keeps whatever follows the build folder text. It has no
                        // leading separator only if BuildFolder ends with one.
                        m_filename = unixPath.Substring(buildFolder.Length);
                    }
                    else
                    {
                        // generate an exception saying the file is not in the build Folder
                        throw new System.InvalidOperationException(ApplicationLocalisation.Instance.GetPhrase("FileNotInBuildFolder"));
                    }
                }
                else
                {
                    m_filename = unixPath;
                }
            }
            get { return m_filename; }
        }

        public string FullFilePath
        {
            get
            {
                return PathUtils.GetWorkingPath(Filename);
            }
        }

        #endregion //Accessors

        #region Functions
        /// <summary>
        /// Constructor. Sets the variables of the ResourceOverride class to the passed parameters.
        /// </summary>
        /// <param name="locale">Locale.</param>
        /// <param name="filename">Filename.</param>
        /// <param name="minAge">Minimum age.</param>
        /// <param name="parentalControlLevel">Parental control level.</param>
        public ResourceOverride(string locale, string filename, int minAge, int parentalControlLevel)
        {
            // Locale is assigned before Filename. Filename can throw, so a failed construction
            // never returns an object.
            this.Locale = locale;
            this.Filename = filename;
            this.MinAge = minAge;
            this.ParentalControlLevel = parentalControlLevel;
        }

        /// <summary>
        /// Takes a wildcard string and changes it into a regex expression.
        /// </summary>
        /// <param name="wildcardExpression">Wildcard expression.</param>
        /// <returns>Regular expression.</returns>
        private static String WildcardToRegex(String wildcardExpression)
        {
            // For example, "en-*" becomes "en-.*".
            return wildcardExpression.Replace("*", ".*");
        }

        /// <summary>
        /// Determines if a users locale can have this override based on the resource overrides locale, which may
        /// be a wildcard string.
        /// </summary>
        /// <param name="userLocale">User options locale.</param>
        /// <returns>True if this is a valid override for the user options locale.</returns>
        private bool IsLocaleAllowed(String userLocale)
        {
            string pattern = WildcardToRegex(m_locale);
            // The match is case-insensitive and unanchored, so the pattern may match anywhere
            // within the user's locale.
            Match match = Regex.Match(userLocale, pattern, RegexOptions.IgnoreCase);
            return match.Success;
        }

        /// <summary>
        /// Determines if a users age is suffecient for permission of the override.
        /// </summary>
        /// <param name="userAge">User options age.</param>
        /// <returns>True if this is a valid override for the user options age.</returns>
        private bool IsAgeAllowed(int userAge)
        {
            return userAge >= MinAge;
        }

        /// <summary>
        /// Determines if a users parental control level is suffecient for permission of the override.
        /// </summary>
        /// <param name="userParentalControlLevel">User options parental control level.</param>
        /// <returns>True if this is a valid override for the user options parental control level.</returns>
        private bool IsParentalControlLevelAllowed(int userParentalControlLevel)
        {
            // The comparison is inclusive: an equal level is allowed.
            return userParentalControlLevel >= ParentalControlLevel;
        }

        /// <summary>
        /// Determines if a user meets all the criteria for permitted use of the override.
        /// </summary>
        /// <param name="user">Users options containing locale, age and parental control level.</param>
        /// <returns>True if this is a valid override for the user options.</returns>
        public bool IsUserPermitted(User user)
        {
            // The checks run locale, then age, then parental level. The first failure returns
            // false.
            if (!IsLocaleAllowed(user.Locale))
            {
                return false;
            }

            if (!IsAgeAllowed(user.Age))
            {
                return false;
            }

            if (!IsParentalControlLevelAllowed(user.ParentalControlLevel))
            {
                return false;
            }

            return true;
        }
        #endregion //Functions
    }
}
