/*
 * Declares the requirement category enum and the platform enum, whose last member stands for an
 * unknown platform.
 */
using System.Xml.Serialization;

namespace LanvalioDiagnosticsDialog.Requirements
{
    public enum Category
    {
        DCC,
        Windows,
        Misc
    };

    public enum Platform
    {
        Platform32,
        Platform64,
        PlatformUnknown
    };
}
