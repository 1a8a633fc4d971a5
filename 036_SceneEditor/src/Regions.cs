/*
 * Declares rectangle and circle region interface types, each bound only to its complex type and
 * with no behaviour of its own.
 */
using Pridaren.Dom;

namespace SceneEditor
{
    /// <summary>
    /// RenderClubBulletinScreen attaches only to objects that can be viewed as this type.
    /// </summary>
    public class RectangleRegion : DomObjectInterface
    {
        [DomComplexType("rectangleRegionType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
    }

    public class CircleRegion : DomObjectInterface
    {
        [DomComplexType("circleRegionType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static DomComplexType Type;
    }
}
