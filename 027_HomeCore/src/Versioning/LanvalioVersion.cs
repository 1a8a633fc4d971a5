namespace Home.Core.Versioning
{
    /// <summary>
    /// Registered Object Version.
    /// </summary>
    public class LanvalioVersion
    {
        private System.Version m_releaseVersion;
        private string m_releaseType;
        private ILanvalioConfigProvider m_lanvalioConfigProvider;
        private int m_versionComponents;
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioVersion" /> class.
        /// </summary>
        public LanvalioVersion()
        {
            // Kept by the two-argument constructor when a null provider is passed.
            m_lanvalioConfigProvider = new DefaultLanvalioConfigProvider();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioVersion" /> class.
        /// </summary>
        /// <param name="lanvalioVersion">The LANVALIO version in message (version like 1.5.1i)</param>
        public LanvalioVersion(string lanvalioVersion):this()
        {
            Init(lanvalioVersion);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanvalioVersion"/> class.
        /// </summary>
        /// <param name="lanvalioVersion">The LANVALIO version message in message version like 1.5.1i.</param>
        /// <param name="configProvider">An instance of ILanvalioConfigProvider</param>
        public LanvalioVersion(string lanvalioVersion, ILanvalioConfigProvider configProvider)
            : this()
        {
            if (configProvider != null)
            {
                m_lanvalioConfigProvider = configProvider;
            }
            Init(lanvalioVersion);
        }

        /// <summary>
        /// Used only by DeepCopy; it skips Init and leaves the config provider null, which the copy
        /// never uses.
        /// </summary>
        private LanvalioVersion(System.Version version, string releaseType, int versionComponents)
        {
            m_releaseVersion = version;
            m_releaseType = releaseType;
            VersionComponents = versionComponents;
        }

        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Gets the LANVALIO Release Type (ie i for internal release, beta for beta releases and nothing for final released).
        /// </summary>
        /// <value>The type of the release.</value>
        public string ReleaseType
        {
            get { return m_releaseType; }
        }

        /// <summary>
        /// Gets the Home Object Version.
        /// </summary>
        /// <value>The home object version.</value>
        public System.Version LanvalioReleaseVersion
        {
            get { return m_releaseVersion; }
        }

        /// <summary>
        /// Is the release a legacy release (i.e. no revision number)
        /// </summary>
        /// <returns><c>true</c> if legacy, <c>false</c> otherwise.</returns>
        public bool IsLegacy
        {
            // True when fewer than three MinorReleaseBuild values were captured.
            get { return VersionComponents < 4; }
        }

        #endregion Public Properties

        #region Equality
        
        // there is a slight problem with lanvalio version 1.5.2.j != 1.5.2 the code
        // below kind of assumes that float and internal releases dont exist
        // (this is not true very true)
        public bool Equals(object x, object y)
        {
            if (x == y)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Equals(y);
        }

        public override bool Equals(object obj)
        {
            LanvalioVersion otherVersion = obj as LanvalioVersion;
            // Only the numeric Version is compared; ReleaseType and the component count play no
            // part.
            return !ReferenceEquals(otherVersion, null) && m_releaseVersion == otherVersion.m_releaseVersion;
        }
        
        #endregion Equality

        #region Persistence

        public override int GetHashCode()
        {
            // Hashes the same field Equals compares, so equal versions share a hash code.
            return m_releaseVersion.GetHashCode();
        }

        public int GetHashCode(object x)
        {
            return x.GetHashCode();
        }
        
        /// <summary>
        /// Retrieve an instance of the mapped class from a System.Data.IDataReader
        /// </summary>
        public object NullSafeGet(System.Data.IDataReader rs, string[] names, object owner)
        {
            int ordinal = rs.GetOrdinal(names[0]);
            // A database null maps to null; any other value is parsed with the default config
            // provider and throws if it is not well formed.
            return rs.IsDBNull(ordinal) ? null : new LanvalioVersion(rs.GetString(ordinal));
        }

        public override string ToString()
        {
            // Only the numeric part is written, so the release type does not survive a NullSafeSet
            // and NullSafeGet round trip.
            return m_releaseVersion.ToString(VersionComponents);
        }

        /// <summary>
        /// Write an instance of the mapped class to a parameter of a System.Data.IDbCommand.
        /// </summary>
        public void NullSafeSet(System.Data.IDbCommand cmd, object value, int index)
        {
            // The value must be a non-null LanvalioVersion; the text stored is the ToString form.
            string lanvalioVersionString = ((LanvalioVersion) value).ToString();
            ((System.Data.IDataParameter) (cmd.Parameters[index])).Value = lanvalioVersionString;
        }

        /// <summary>
        /// Returns a copy of the given version.
        /// </summary>
        public object DeepCopy(object value)
        {
            LanvalioVersion oldVersion = (LanvalioVersion) value;
            return new LanvalioVersion(oldVersion.m_releaseVersion, oldVersion.m_releaseType, oldVersion.VersionComponents);
        }

        /// <summary>
        /// Gets the System.Type this type maps to
        /// </summary>
        public System.Type ReturnedType
        {
            get { return typeof(LanvalioVersion); }
        }

        /// <summary>
        /// Are objects of this type mutable?
        /// </summary>
        public bool IsMutable
        {
            // Init runs only from constructors, so instances never change after construction.
            get { return false; }
        }   

        #endregion Persistence

        #region Static Operator methods

        public static bool operator ==(LanvalioVersion lhs, LanvalioVersion rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(LanvalioVersion lhs, LanvalioVersion rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator >(LanvalioVersion lhs, LanvalioVersion rhs)
        {
            // Unlike == these operators do not handle a null operand; a null lhs throws.
            return lhs.LanvalioReleaseVersion > rhs.LanvalioReleaseVersion;
        }

        public static bool operator <(LanvalioVersion lhs, LanvalioVersion rhs)
        {
            return !(lhs > rhs) && !lhs.Equals(rhs);
        }

        public static bool operator >=(LanvalioVersion lhs, LanvalioVersion rhs)
        {
            return (lhs.LanvalioReleaseVersion > rhs.LanvalioReleaseVersion) || lhs.Equals(rhs);
        }

        public static bool operator <=(LanvalioVersion lhs, LanvalioVersion rhs)
        {
            return !(lhs > rhs) || lhs.Equals(rhs);
        }
        #endregion Static Operator methods

        #region Private Members

        private int VersionComponents
        {
            get { return m_versionComponents; }
            set { m_versionComponents = value; }
        }

        private void Init(string lanvalioVersionNumber)
        {
            Init(lanvalioVersionNumber, m_lanvalioConfigProvider);
        }

        private void Init(string lanvalioVersionNumber, ILanvalioConfigProvider configProvider)
        {
            if (string.IsNullOrEmpty(lanvalioVersionNumber))
            {
                throw new System.ArgumentNullException(string.Format("lanvalioVersionNumber {0}", "Can't be null or empty"));
            }
            string regExString = configProvider.GetExpressionValidator();
            bool valid;
            System.Text.RegularExpressions.Regex regex;
            // default to legacy options is no expression is found

            if (string.IsNullOrEmpty(regExString))
            {
                UseLegacySettings(lanvalioVersionNumber, out regex, out valid, configProvider);
            }
            else
            {
                // The configured pattern is tried first; if it is missing or does not match, the
                // legacy pattern decides.
                regex = new System.Text.RegularExpressions.Regex(regExString);
                valid = regex.IsMatch(lanvalioVersionNumber);
                //if that dosent work revert to the legacy settings
                if (!valid)
                {
                    UseLegacySettings(lanvalioVersionNumber, out regex, out valid, configProvider);
                }
            }
            // if we have managed to find a matching expression
            if (valid)
            {
                // Matches again with whichever regex set valid, so the group names must exist in
                // both patterns.
                System.Text.RegularExpressions.Match match = regex.Match(lanvalioVersionNumber);
                // Major must capture at least once; int.Parse throws if the digits overflow an
                // int.
                int majorRelease = int.Parse(match.Groups["Major"].Captures[0].Value);

                System.Text.RegularExpressions.Group subVersions = match.Groups["MinorReleaseBuild"];
                int[] minorRelBuild = new int[]{0,0,0};
                // The pattern must capture at most three MinorReleaseBuild values, or this
                // overruns the array; missing ones stay 0, so "1.5" and "1.5.0" hold the same
                // Version.
                for (int i = 0; i < subVersions.Captures.Count; i++)
                {
                    minorRelBuild[i] = int.Parse(subVersions.Captures[i].Value);
                }

                System.Text.RegularExpressions.Group releaseType = match.Groups["ReleaseType"];
                // The ReleaseType capture must include one leading separator character, because
                // its first character is always dropped.
                if (releaseType.Captures.Count > 0)
                {
                    // make sure the separator character is removed (e.g. the prefix "-alpha" in "1.0.2-alpha" version string should be skipped)
                    m_releaseType = releaseType.Captures[0].Value.Substring(1);
                }              

                System.Version version = new System.Version(majorRelease, minorRelBuild[0],
                                                            minorRelBuild[1], minorRelBuild[2]);
                m_releaseVersion = version;
                // Counts Major plus each captured sub-version, so a pattern capturing 5 and 1 from
                // "1.5.1i" gives 3, which makes IsLegacy true and ToString print "1.5.1".
                VersionComponents = subVersions.Captures.Count + 1; // we have an extra component for the Major portion
            }
            else
            {
                throw new System.Exception(string.Format("Version Number {0} is not well formed, It does match :{1}",
                                                          lanvalioVersionNumber, regExString));
            }
        }

        private static void UseLegacySettings(string lanvalioVersionNumber, out System.Text.RegularExpressions.Regex regex, 
            out bool valid, ILanvalioConfigProvider configProivder)
        {
            string legacyRegex = configProivder.GetLegacyExpressionValidator();
            if (string.IsNullOrEmpty(legacyRegex))
            {
                // Thrown whenever the legacy pattern is needed but not configured, even if a
                // configured pattern exists but did not match.
                throw new System.Exception("LanvalioVersionRegularExpressionValidator OR LegacyLanvalioVersionRegularExpressionValidator missing");
            }
            regex = new System.Text.RegularExpressions.Regex(legacyRegex);
            valid = regex.IsMatch(lanvalioVersionNumber);
        }

        #endregion Private Members
    }
}
