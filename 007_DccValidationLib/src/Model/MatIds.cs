/*
 * Maps material hashes, MatType values and material names to one another through a fixed table of
 * MatEntry rows built in the MatIds constructor. Each Get overload scans the table in order and
 * returns the first matching row. On a miss it falls back to a single unknown entry of this
 * instance, so a lookup never returns null. Lut exposes one shared instance created with the type.
 */
using System;
using System.Collections.Generic;

using Home.Core;

namespace DccValidationLib.Model
{
    /// <summary>
    /// An immutable row: all three fields are readonly and set once by the constructor.
    /// </summary>
    public class MatEntry
    {
        public readonly Hashes.MatType MatType;
        public readonly string         MatString;
        public readonly uint           MatHash;

        public MatEntry(uint matHash, Hashes.MatType matType, string matString)
        {
            MatHash   = matHash;
            MatType   = matType;
            MatString = matString;
        }
    }

    public class MatIds
    {
        private           List<MatEntry> m_matEntries = new List<MatEntry>();
        private           MatEntry       m_matUnknown = new MatEntry(0, Hashes.MatType.unknown, Hashes.MatType.unknown.ToString());
        private static    MatIds         ms_matLut    = new MatIds();

        public MatIds()
        {
            m_matEntries.Clear();

            // Names here are literals that can differ from the enum name: the def row is named
            // "default", so Get("def") returns the unknown entry.
            m_matEntries.Add(new MatEntry(480378656, Hashes.MatType.def, "default"));
            m_matEntries.Add(new MatEntry(3878961312, Hashes.MatType.glass, "glass"));
            m_matEntries.Add(new MatEntry(4253456353, Hashes.MatType.skin, "skin"));
            m_matEntries.Add(new MatEntry(80538405, Hashes.MatType.water, "water"));
            m_matEntries.Add(new MatEntry(1661509350, Hashes.MatType.hair, "hair"));
            m_matEntries.Add(new MatEntry(51368859, Hashes.MatType.emissive, "emissive"));
            m_matEntries.Add(new MatEntry(2102858476, Hashes.MatType.fog, "fog"));
            // The prelit rows take their names from the enum, so they match the enum spelling
            // exactly.
            m_matEntries.Add(new MatEntry(2251645181, Hashes.MatType.prelit_default, Hashes.MatType.prelit_default.ToString())); // prelit_default
            m_matEntries.Add(new MatEntry(2131055386, Hashes.MatType.prelit_glass, Hashes.MatType.prelit_glass.ToString())); // prelit_glass
        }

        public MatEntry Get(uint matHash)
        {
            foreach (var entry in m_matEntries)
            {
                if (entry.MatHash == matHash)
                {
                    return entry;
                }
            }

            return m_matUnknown;
        }

        /// <summary>
        /// A type with no row, such as unknown itself, returns the fallback entry.
        /// </summary>
        public MatEntry Get(Hashes.MatType matType)
        {
            foreach (var entry in m_matEntries)
            {
                if (entry.MatType == matType)
                {
                    return entry;
                }
            }

            return m_matUnknown;
        }

        // matString should be the actual mat type eg "glass" or "skin", note this is case-insensitive
        public MatEntry Get(string matString)
        {
            foreach (var entry in m_matEntries)
            {
                // The comparison ignores case, so "GLASS" finds the glass row.
                if (string.Equals(entry.MatString, matString, StringComparison.InvariantCultureIgnoreCase))
                {
                    return entry;
                }
            }

            return m_matUnknown;
        }

        public static MatIds Lut
        {
            get
            {
                return ms_matLut;
            }
        }
    }
}
