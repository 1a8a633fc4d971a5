/*
 * Describes per-group UI overrides (visible, enabled, checked) for a profile, and picks the
 * override that applies to a given group and profile.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PipelineLib;
using ProfileType = Home.Core.Config.ProfileType;

namespace PipelineLib
{
    [Serializable]
    public class UiOverride
    {
        [XmlAttribute("group")]
        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }
        [XmlAttribute("profile")]
        public string Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
        /// <summary>
        /// Case-insensitive mapping: any value other than external or internal gives External. A
        /// null profile makes ToLowerInvariant throw.
        /// </summary>
        public ProfileType ProfileType
        {
            get 
            {
                switch ( _profile.ToLowerInvariant() )
                {
                    case "external": return ProfileType.External;
                    case "internal": return ProfileType.Internal;
                    default: return ProfileType.External;
                }
            }
        }
        [XmlAttribute("uiVisible")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        [XmlAttribute("uiEnabled")]
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        [XmlAttribute("uiChecked")]
        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }

        private string _group;
        private string _profile;
        private bool _visible;
        private bool _enabled;
        private bool _checked;
    }
    [Serializable]
    public class UiOverrides : List<UiOverride>
    {
        /// <summary>
        /// Returns the first override, in list order, for the group whose profile is * or equals
        /// the given one, comparing case-sensitively. With entries (g, Internal) and (g, *) and the
        /// profile External, the second entry is returned. Returns null if none matches.
        /// </summary>
        public UiOverride GetMatch(string group, string profile)
        {
            foreach (UiOverride uiOverride in this)
            {
                if (uiOverride.Group == group)
                {
                    if (uiOverride.Profile == "*")
                        return uiOverride;

                    if (uiOverride.Profile == profile)
                        return uiOverride;
                }
            }
            return null;
        }
    }
}
