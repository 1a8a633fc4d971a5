/*
 * Lists the Global entry plus each Max and Maya release, every name pairing a year or number with
 * 32 or 64.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace LanvalioDiagnosticsDialog
{
    public enum App
    {
        /// <summary>
        /// Global comes first, so it is the default value zero.
        /// </summary>
        Global,

        Max_9_32,
        Max_2009_32,
        Max_2009_64,

        Maya_2009_32,
        Maya_2010_32,
        Maya_2010_64,
        Maya_2012_32,
        Maya_2012_64,
        Maya_2013_32,
        Maya_2013_64,

    } // End of App enum
}
