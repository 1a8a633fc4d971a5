using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;

namespace SceneEditor.Controls.Converters
{
    /// <summary>
    /// Converts between a four component float array and a Color object
    /// </summary>
    public class FloatColorConverter : TypeConverter
    {
        /// <summary>
        /// All three forms are accepted in both directions; keep this list in step with the
        /// branches that ConvertFrom and ConvertTo handle.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            bool canConvert = srcType == typeof(string) || srcType == typeof(Color) || srcType == typeof(float[]);
            return canConvert;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            bool canConvert = destType == typeof(string) || destType == typeof(Color) || destType == typeof(float[]);
            return canConvert;
        }

        /// <summary>
        /// Converts a string representation to a float[]
        /// </summary>
        /// <param name="context"> type descriptor context</param>
        /// <param name="culture"> the current culture</param>
        /// <param name="value"> the object being converted</param>
        /// <returns> float[] </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // If the object is null, return null
            if (null == value)
            {
                return null;
            }

            // If the value is already a float[], then just return it
            if (value is float[])
            {
                return value;
            }

            // Check the incoming object is a string
            if (value is string)
            {
                string str = value as string;
                // Components are comma separated and parsed with Convert.ToSingle, so a
                // non-numeric entry throws out of this method. Empty entries are dropped, so
                // "0.5,,1" gives two components.
                List<float> floats = new List<string>(str.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)).ConvertAll<float>(s => Convert.ToSingle(s, CultureInfo.InvariantCulture));
                float[] components = floats.ToArray();

                // Each component is clamped to 0..1, so "1.5, -2" becomes { 1, 0 }. The array
                // length follows the input and is not padded to four.
                for (int i = 0; i < components.Length; i++)
                {
                    components[i] = Math.Min(components[i], 1.0f);
                    components[i] = Math.Max(components[i], 0.0f);
                }

                return components;
            }

            // otherwise convert from a color
            if (value is Color)
            {
                Color c = (Color)value;
                // The order is A, R, G, B, which is the order ConvertTo reads back. Color.Red
                // gives { 1, 1, 0, 0 }.
                return new float[4] { (float)c.A / 255.0f, (float)c.R / 255.0f, (float)c.G / 255.0f, (float)c.B / 255.0f };

            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// This truncates rather than rounds, so 0.5 gives 127. Nothing is clamped here, so inputs
        /// outside 0..1 make Color.FromArgb throw ArgumentException.
        /// </summary>
        private int RgbFloatToInt(float rgbValue)
        {
            return (int)(rgbValue * 255.0);
        }

        /// <summary>
        /// Converts from a string, or float4 array to a color object and back
        /// Values supported are rgb and rgba, where uspecified alpha => 1
        /// </summary>
        /// <param name="context"> type descriptor context</param>
        /// <param name="culture"> the current culture</param>
        /// <param name="value"> the object being converted</param>
        /// <param name="destType"> the expected type that should be returned</param>
        /// <returns> Color object </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // If the object is null, return null
            if (null == value)
            {
                return null;
            }

            // if the value is already a color, return it
            if (value is Color)
            {
                // A Color is returned unchanged whatever destType asks for.
                return value;
            }

            // convert a float[] to a Color object
            if (value is float[] && destType == typeof(Color))
            {
                float[] floats = value as float[];

                // Four or more floats are read as A, R, G, B, and any extra entries are ignored.
                if (floats.Length >= 4)
                {
                    return Color.FromArgb(RgbFloatToInt(floats[0]), RgbFloatToInt(floats[1]), RgbFloatToInt(floats[2]), RgbFloatToInt(floats[3]));
                }
                else if (floats.Length >= 3)
                {
                    // Three floats are read as R, G, B, with alpha fully opaque.
                    return Color.FromArgb(RgbFloatToInt(floats[0]), RgbFloatToInt(floats[1]), RgbFloatToInt(floats[2]));
                }
                else
                {
                    // fill in the remaining components with default values
                    float[] color = new float[4] { 1.0f, 1.0f, 1.0f, 1.0f };
                    for (int i = 0; i < floats.Length; ++i)
                    {
                        // Values are shifted by one so they land in R, G, B while alpha keeps 1.0.
                        // For example, { 0.5 } gives A=255, R=127, G=255, B=255.
                        color[i + 1] = floats[i];
                    }

                    return Color.FromArgb(RgbFloatToInt(color[0]), RgbFloatToInt(color[1]), RgbFloatToInt(color[2]), RgbFloatToInt(color[3]));
                }
            }

            // convert a float[] to a string
            if (value is float[] && destType == typeof(string))
            {
                // ConvertFrom splits this text back on the comma. The space after each comma is
                // accepted by Convert.ToSingle.
                List<string> strings = new List<float>(value as float[]).ConvertAll<string>(f => f.ToString(CultureInfo.InvariantCulture));

                return string.Join(", ", strings.ToArray());
            }

            // convert a string to a Color object
            if (value is string && destType == typeof(Color))
            {
                try
                {
                    // Colour text is space separated, unlike the comma-separated float[] text.
                    // Each part is scaled by 255, truncated and clamped to 0..255.
                    string[] components = value.ToString().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                    // convert to rgba, where a = 1
                    if (components.Length == 4)
                    {
                        int[] intComponents = new int[4];
                        for (int i = 0; i < 4; i++)
                        {
                            intComponents[i] = (int)((float.Parse(components[i])) * 255.0);
                            intComponents[i] = Math.Min(intComponents[i], 255);
                            intComponents[i] = Math.Max(intComponents[i], 0);
                        }
                        return Color.FromArgb(intComponents[0], intComponents[1], intComponents[2], intComponents[3]);
                    }
                    // ocnvert to rgba
                    else if (components.Length == 3)
                    {
                        // Three parts give an opaque colour. For example, "0.5 2 -1" gives R=127,
                        // G=255, B=0.
                        int[] intComponents = new int[3];

                        for (int i = 0; i < 3; i++)
                        {
                            intComponents[i] = (int)((float.Parse(components[i])) * 255.0);
                            intComponents[i] = Math.Min(intComponents[i], 255);
                            intComponents[i] = Math.Max(intComponents[i], 0);
                        }

                        return Color.FromArgb(intComponents[0], intComponents[1], intComponents[2]);
                    }
                    // convert to rgba using fewer components than expected
                    else
                    {
                        // With fewer than three parts, the parts fill R, G, B in order from index
                        // one, and any unfilled channel stays zero.
                        int[] intComponents = new int[4] { 1, 0, 0, 0 };

                        for (int i = 0; i < components.Length && i < 3; ++i)
                        {
                            intComponents[i + 1] = (int)((float.Parse(components[i])) * 255.0);
                            intComponents[i + 1] = Math.Min(intComponents[i + 1], 255);
                            intComponents[i + 1] = Math.Max(intComponents[i + 1], 0);
                        }

                        return Color.FromArgb(intComponents[0], intComponents[1], intComponents[2], intComponents[3]);
                    }
                }
                catch (FormatException)
                {
                }
            }
            else
            {
                return base.ConvertTo(context, culture, value, destType);
            }

            // This is reached only when a string part failed float.Parse. The FormatException is
            // swallowed and null is returned.
            return null;
        }
    }
}
