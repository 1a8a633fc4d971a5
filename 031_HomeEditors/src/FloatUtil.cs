using System;
using System.Globalization;

namespace Home.Editors
{
	/// <summary>
	/// Utility class for float value definitions
	/// </summary>
	public class FloatUtil
	{
        /// <summary>
        /// Parses an array of strings of format "a=24.0" into two arrays,
        /// one containing the names ("a") and the second containing the
        /// values (24.0f).  If an entry has no value, its name is parsed
        /// as the value.
        /// </summary>
        /// <param name="enumDefinitions">Array of strings to parse</param>
        /// <param name="names">Array to receive the parsed names</param>
        /// <param name="values">Array to receive the parsed values</param>
        public static void ParseEnumDefinitions(
            string[] enumDefinitions,
            out string[] names,
            out float[] values)
        {
            // The outputs have one slot per definition. A null array throws, and an empty array
            // gives two empty outputs.
            names = new string[enumDefinitions.Length];
            values = new float[enumDefinitions.Length];

            // Process each of the definitions.
            float autoIncrement = 0.0f;
            // autoIncrement is overwritten on every entry, so no entry ever inherits a previous
            // value. For {"Base=0","Points=1.2","7"} the names are {"Base","Points","7"} and the
            // values are {0, 1.2, 7}.
            for (int i = 0; i < enumDefinitions.Length; i++)
            {
                // Split the definition at the =.
                string[] parse = enumDefinitions[i].Split('=');

                // Get the name, and value.
                names[i] = parse[0];

                // If we have more than 1, we have our name, value pair.
                if (parse.Length > 1)
                {
                    // Only the text between the first and second '=' is parsed. float.Parse uses
                    // the invariant culture's '.' decimal separator and throws on non-numeric text.
                    autoIncrement = float.Parse(parse[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    // A bare entry must itself be a number. "4" becomes name "4" with value 4,
                    // while "Active" alone throws.
                    autoIncrement = float.Parse(parse[0], CultureInfo.InvariantCulture);
                }

                // Store off the value.
                values[i] = autoIncrement;
            }
        }

        /// <summary>
        /// Parses an array of strings of format "a=24.0" into two arrays,
        /// one containing the names ("a") and the second containing the
        /// values (24.0f).  If an entry has no value, its name is parsed
        /// as the value.
        /// </summary>
        /// <param name="flagDefinitions">Array of strings to parse</param>
        /// <param name="names">Array to receive the parsed names</param>
        /// <param name="values">Array to receive the parsed values</param>
        public static void ParseFlagDefinitions(
            string[] flagDefinitions,
            out string[] names,
            out float[] values)
        {
            names = new string[flagDefinitions.Length];
            values = new float[flagDefinitions.Length];

            // Process each of the definitions.
            float autoIncrement = 1.0f;
            // Parsing is the same as in ParseEnumDefinitions. The 1.0 start is always overwritten,
            // and values are not checked for being powers of two.
            for (int i = 0; i < flagDefinitions.Length; i++)
            {
                // Split the definition at the =.
                string[] parse = flagDefinitions[i].Split('=');

                // Get the name, and value.
                names[i] = parse[0];

                // If we have more than 1, we have our name, value pair.
                if (parse.Length > 1)
                {
                    autoIncrement = float.Parse(parse[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    autoIncrement = float.Parse(parse[0], CultureInfo.InvariantCulture);
                }

                // Store off the value.
                values[i] = autoIncrement;
            }
        }
	}
}
