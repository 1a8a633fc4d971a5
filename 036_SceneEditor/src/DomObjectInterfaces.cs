using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Belravel.Atf.VectorMath;
using Pridaren.Dom.Editors;
using System.Security.AccessControl;
using Pridaren.Dom;
using Pridaren.Dom.Internal;
using System.Drawing;
using System.Xml.Serialization;
using Home.Object;
using Home.Core;
using Home.Scene;
using Belravel.Atf.Adaptation;

namespace SceneEditor
{
    /// <summary>
    /// Interface to allow a given element to allow import commands from dragDrop operations
    /// </summary>
    public interface IImportable
    {
        /// <summary>
        /// Receives the custom data carried by a drag-and-drop operation.
        /// </summary>
        void Import(DomObject customData);
    }

    internal interface IRenderableModel
    {
        string ModelAtgi {get;}
    }

    /// <summary>
    /// Interface to allow attachment of special behaviours on various DomObjects
    /// </summary>
    public interface IPointManipulatable
    {
        /// <summary>
        /// Get a list of the points this Dom object can show manipulator handles for
        /// </summary>
        IList<string> ManipulatablePoints { get; }

        /// <summary>
        /// Called when the Point Manipulator has changed one of the dom object's manipulatable points.  
        /// Allows a dom object to do any necessary updates to itself in response
        /// </summary>
        /// <param name="point">The point that has changed</param>
        /// <param name="newPosition">The point's new position in world space coordinates</param>
        void PointUpdated(string point, Vec3F newPosition);

        /// <summary>
        /// Called by the point manipulator when it needs to know the actual world space
        /// position of a point.  This is for the PG reread situation, where the points are not really
        /// where the geometry thinks they are.
        /// </summary>
        /// <param name="point">The point the point manipulator is querying</param>
        /// <returns>The actual position of the point</returns>
        Vec3F GetPointPosition(string point);

        /// <summary>
        /// Reset the geometry to a valid shape based on its current attribute values.  This is for failure
        /// conditions only - attribute formats could cause the geometry to create NaNs, or cause OpenGL
        /// to do nasty things (like call our Application.Crash() method - bad!)
        /// </summary>
        void ResetToValidShape();
    }

    /// <summary>
    /// Dynamic Enumeration fils a dropdown with values determined at runtime.  
    /// This interface allows us to apply a different 'getValues' method to a given attribute
    /// when the property in loc.xml uses custom dynamic enums
    /// </summary>
    internal interface IDynamicallyEnumerable
    {
        /// <summary>
        /// Returns the dropdown values for the named attribute, worked out when the editor runs
        /// rather than fixed in loc.xml.
        /// </summary>
        string[] GetAttributeEnum(string attr);
    }


    namespace Modes
    {
        /// <summary>
        /// Editor modes are explicitly defined here, but its permittable for derived classes
        /// to add more modes.  
        /// </summary>
        public enum AvailableModes
        {
            /// <summary>
            /// Derived classes may add modes, so code should not assume only these two values
            /// exist.
            /// </summary>
            Design,
            Audio,
        }
    }
}
