/*
 * Writes the compression preset XML to a file from a group list that is already sorted. The root
 * element carries fixed attributes and is followed by a fixed DefaultCompression tolerance set,
 * one toleranceSet per group, one jointSet per group that refers to that tolerance set, and
 * finally a catch-all default jointSet. Group entries are linked only by the string "group" plus
 * GroupNumber, so both loops must build the same name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace NonAvatarAnimCompPreset
{
    class CreateCompressionPreset
    {
        /// <summary>
        /// Create Animation ConpressionPreset
        /// </summary>
        /// <param name="compDataList"></param>
        /// <param name="output"></param>
        public static bool CreateCompPreset(List<CompressionData> compDataList, string output)
        {
            XmlTextWriter txtWriter = new XmlTextWriter(output, null);
            txtWriter.Formatting = Formatting.Indented;

            txtWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
            txtWriter.WriteStartElement("compressionPreset");
            txtWriter.WriteAttributeString("xmlns", "http://www.atg.development.scee.net/schemas/2006_10_05/compressionPreset");
            txtWriter.WriteAttributeString("bitpack", "false");
            txtWriter.WriteAttributeString("curvefitcomplexity", "64");

            txtWriter.WriteStartElement("toleranceSet");
            txtWriter.WriteAttributeString("name", "DefaultCompression");
            txtWriter.WriteStartElement("tolerance");
            txtWriter.WriteAttributeString("channel", ".*");
            txtWriter.WriteAttributeString("absolute", "0.001");
            txtWriter.WriteAttributeString("bitpack", "false");
            txtWriter.WriteAttributeString("half", "false");
            txtWriter.WriteEndElement();
            txtWriter.WriteEndElement();

            foreach (CompressionData compData in compDataList)
            {
                // CompValue is read as thousandths, so 5 becomes 0.005 and 250 becomes 0.25.
                // Dividing by 1000.0 keeps the fraction that integer division would drop. Zero is
                // raised to 0.001, the same tolerance that DefaultCompression uses.
                double value = compData.CompValue / 1000.0;
                if (value == 0.0)
                    value = 0.001;
                txtWriter.WriteStartElement("toleranceSet");
                txtWriter.WriteAttributeString("name", "group" + compData.GroupNumber.ToString());
                txtWriter.WriteStartElement("tolerance");
                txtWriter.WriteAttributeString("channel", ".*");
                txtWriter.WriteAttributeString("absolute", value.ToString());
                // Writes "true" or "false" in lowercase, like the literals used elsewhere.
                txtWriter.WriteAttributeString("bitpack", compData.Enable.ToString().ToLowerInvariant());
                txtWriter.WriteAttributeString("half", "false");
                txtWriter.WriteEndElement();
                txtWriter.WriteEndElement();
            }

            foreach (CompressionData compData in compDataList)
            {
                // Joints must be set here, because a group string without a joints key leaves it
                // null. "Hips,,Spine," splits into four entries, and the two empty ones are
                // skipped below.
                string[] jointStrs = compData.Joints.Split(',');
                txtWriter.WriteStartElement("jointSet");
                txtWriter.WriteAttributeString("name", "group" + compData.GroupNumber.ToString());
                txtWriter.WriteAttributeString("tolerance", "group" + compData.GroupNumber.ToString());
                foreach (string joint in jointStrs)
                {
                    if (joint == "")
                        continue;
                    // IncludeDescendants makes every name in this group a "below" element instead
                    // of a "joint" element.
                    if (compData.IncludeDescendants)
                        txtWriter.WriteStartElement("below");
                    else
                        txtWriter.WriteStartElement("joint");
                    // Each name is wrapped in ^ and $, so "Hips" is written as "^Hips$", unlike
                    // the bare ".*" used by the default sets.
                    txtWriter.WriteAttributeString("name", "^" + joint + "$");
                    txtWriter.WriteEndElement();
                }
                txtWriter.WriteEndElement();
            }

            // default
            txtWriter.WriteStartElement("jointSet");
            txtWriter.WriteAttributeString("name", "default");
            txtWriter.WriteAttributeString("tolerance", "DefaultCompression");
            txtWriter.WriteStartElement("joint");
            txtWriter.WriteAttributeString("name", ".*");
            txtWriter.WriteEndElement();
            txtWriter.WriteEndElement();

            txtWriter.Flush();
            txtWriter.Close();

            // Always returns true, so any I/O failure surfaces as an exception instead.
            return true;
        }
    }
}
