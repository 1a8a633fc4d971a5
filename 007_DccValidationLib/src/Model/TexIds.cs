/*
 * Maps texture hashes, TexType values and texture map names to one another through a fixed table
 * of TexEntry rows built in the TexIds constructor. Lookups by hash, type or name scan the rows in
 * order and return the first match. When nothing matches they return this instance's unknown
 * entry, never null. Lut is a single shared instance created with the type.
 */
using System;
using System.Collections.Generic;

using Home.Core;

namespace DccValidationLib.Model
{
    /// <summary>
    /// An immutable row: its three readonly fields are set once by the constructor.
    /// </summary>
    public class TexEntry
    {
        public readonly Hashes.TexType TexType;
        public readonly string TexString;
        public readonly uint TexHash;

        public TexEntry(uint texHash, Hashes.TexType texType, string texString)
        {
            TexHash = texHash;
            TexType = texType;
            TexString = texString;
        }
    }

    public class TexIds
    {
        private List<TexEntry> m_texEntries = new List<TexEntry>();
        /// <summary>
        /// Fallback that every Get overload returns on a miss; it is the same object each time for
        /// a given TexIds instance.
        /// </summary>
        private TexEntry       m_texUnknown = new TexEntry(0, Hashes.TexType.unknown, Hashes.TexType.unknown.ToString());
        private static TexIds  ms_texLut    = new TexIds();

        public TexIds()
        {
            m_texEntries.Clear();

            m_texEntries.Add(new TexEntry(1690455512, Hashes.TexType.colourMap, "colourMap"));
            m_texEntries.Add(new TexEntry(3389193721, Hashes.TexType.normalMap, "normalMap"));
            m_texEntries.Add(new TexEntry(3183652804, Hashes.TexType.specularMap, "specularMap"));
            m_texEntries.Add(new TexEntry(3711505106, Hashes.TexType.lighting0Map, "lighting0Map"));
            m_texEntries.Add(new TexEntry(1703245239, Hashes.TexType.lighting1Map, "lighting1Map"));
            m_texEntries.Add(new TexEntry(1999690329, Hashes.TexType.lighting2Map, "lighting2Map"));
            m_texEntries.Add(new TexEntry(720618384, Hashes.TexType.envMap, "envMap"));
            m_texEntries.Add(new TexEntry(2826085049, Hashes.TexType.skinEnvMap, "skinEnvMap"));
            m_texEntries.Add(new TexEntry(2672683286, Hashes.TexType.emissiveMap, "emissiveMap"));
            m_texEntries.Add(new TexEntry(3218158144, Hashes.TexType.alphaMap, "alphaMap"));
            m_texEntries.Add(new TexEntry(2499287196, Hashes.TexType.reflectMap, "reflectMap"));
            m_texEntries.Add(new TexEntry(226544845, Hashes.TexType.colour2dMap, "colour2dMap"));
        }

        /// <summary>
        /// Linear search over the twelve rows; the first row with an equal hash wins.
        /// </summary>
        public TexEntry Get(uint texHash)
        {
            foreach (var entry in m_texEntries)
            {
                if (entry.TexHash == texHash)
                {
                    return entry;
                }
            }

            return m_texUnknown;
        }

        /// <summary>
        /// TexType.unknown has no row, so it yields the fallback entry.
        /// </summary>
        public TexEntry Get(Hashes.TexType texType)
        {
            foreach (var entry in m_texEntries)
            {
                if (entry.TexType == texType)
                {
                    return entry;
                }
            }

            return m_texUnknown;
        }

        // texString should be the actual tex type eg "colourMap" or "alphaMap", note this is case-insensitive
        public TexEntry Get(string texString)
        {
            foreach (var entry in m_texEntries)
            {
                // Invariant, case-insensitive comparison: "NORMALMAP" finds the normalMap row.
                if (string.Equals(entry.TexString, texString, StringComparison.InvariantCultureIgnoreCase))
                {
                    return entry;
                }
            }

            return m_texUnknown;
        }

        public static TexIds Lut
        {
            get
            {
                return ms_texLut;
            }
        }
    }
}
