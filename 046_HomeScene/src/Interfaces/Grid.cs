using Pridaren.Dom;
using Pridaren.Games.Editors;

namespace Home.Scene.Interfaces
{
    /// <summary>
    /// Implementation that wraps internal DomObject for complexType named 'gridType': the design
    /// view's grid settings that the scene document shows as its properties.
    /// </summary>
    public class Grid : DomObjectInterface, IGrid
    {
        [DomComplexType("gridType", XmlNamespace.Gap, Mandatory = true)]
        public static DomComplexType Type;

        [DomMetaAttribute("size", "gridType", XmlNamespace.Gap)]
        internal static DomMetaAttribute SizeAttribute;

        [DomMetaAttribute("subdivisions", "gridType", XmlNamespace.Gap)]
        internal static DomMetaAttribute SubdivisionsAttribute;

        [DomMetaAttribute("height", "gridType", XmlNamespace.Gap)]
        internal static DomMetaAttribute HeightAttribute;

        [DomMetaAttribute("snap", "gridType", XmlNamespace.Gap)]
        internal static DomMetaAttribute SnapAttribute;

        /// <summary>Size of a grid step</summary>
        public float Size
        {
            get { return (float)InternalObject.GetAttribute(SizeAttribute); }
            set { InternalObject.SetAttribute(SizeAttribute, value); }
        }

        /// <summary>Number of subdivisions of a grid step</summary>
        public int Subdivisions
        {
            get { return (int)InternalObject.GetAttribute(SubdivisionsAttribute); }
            set { InternalObject.SetAttribute(SubdivisionsAttribute, value); }
        }

        /// <summary>Height of the grid plane</summary>
        public float Height
        {
            get { return (float)InternalObject.GetAttribute(HeightAttribute); }
            set { InternalObject.SetAttribute(HeightAttribute, value); }
        }

        /// <summary>Whether moves snap to the grid</summary>
        public bool Snap
        {
            get { return (bool)InternalObject.GetAttribute(SnapAttribute); }
            set { InternalObject.SetAttribute(SnapAttribute, value); }
        }
    }
}
