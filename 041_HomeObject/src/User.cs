using System;

namespace Home.Object
{
    /// <summary>
    /// Class representing a user in the Object Editor.
    /// </summary>
    public class User
    {
        #region Fields

        private string m_locale; //Locale.
        private int m_age; //Age.
        private int m_parentalControlLevel; //Parental control level.

        #endregion //Fields

        #region Accessors

        /// <summary>
        /// Accessor function for changing or getting the users locale.
        /// </summary>
        public string Locale
        {
            get { return m_locale; }
            set { m_locale = value; }
        }

        /// <summary>
        /// Accessor function for changing or getting the users age.
        /// </summary>
        public int Age
        {
            get { return m_age; }
            set { m_age = value; }
        }

        /// <summary>
        /// Accessor function for changing or getting the users parental control level.
        /// </summary>
        public int ParentalControlLevel
        {
            get { return m_parentalControlLevel; }
            set { m_parentalControlLevel = value; }
        }

        #endregion //Accessors

        #region Functions

        /// <summary>
        /// Constructor. Sets variables to the passed parameters.
        /// </summary>
        /// <param name="locale">Locale.</param>
        /// <param name="minAge">Minimum age.</param>
        /// <param name="parentalControlLevel">Parental control level.</param>
        public User(string locale, int minAge, int parentalControlLevel)
        {
            m_locale = locale;
            m_age = minAge;
            m_parentalControlLevel = parentalControlLevel;
        }

        /// <summary>
        /// Overidden ToString, which will output the current user in a string, in the format:
        /// [Locale=m_locale, Age=m_age, Parental Control Level=m_parentalControlLevel]
        /// </summary>
        /// <returns>String in the format [Locale=m_locale, Age=m_age, Parental Control Level=m_parentalControlLevel]</returns>
        public override string ToString()
        {
            // For example, a user with locale "en-GB", age 18 and level 3 prints "[Locale=en-GB,
            // Age=18, Parental Control Level=3]".
            return String.Format("[Locale={0}, Age={1}, Parental Control Level={2}]", m_locale, m_age, m_parentalControlLevel);
        }

        /// <summary>
        /// Determines if the user is the Universal user, which means age is 0, parental control level 0 and the locale en-GB.
        /// </summary>
        /// <returns>True if the user is the Universal user.</returns>
        public bool IsUniversal()
        {
            // All three values must match exactly. The locale comparison is case-sensitive, so
            // "en-gb" is not universal.
            return ((Age == 0) && (ParentalControlLevel == 0) && (Locale == "en-GB"));
        }

        #endregion //Functions
    }
}
