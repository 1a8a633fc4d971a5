/*
 * Defines the shapes a sound object can draw. Each shape mirrors one or more named DOM attributes
 * in fields and draws itself with Util3D, using whatever GL matrix and colour state the caller
 * sets up. When a change event names one of its attributes, the shape updates its fields. Each
 * shape also reports an axis-aligned box in local space for bounds calculation. The owner calls
 * OnAttributeChanged for every change and rebuilds its bounds afterwards.
 */
using System;
using System.Linq;
using Belravel.Atf.VectorMath;
using Belravel.Atf.Rendering;
using Tao.OpenGl;
using Belravel.Atf.Rendering.OpenGL;
using Belravel.Atf;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;

namespace SceneEditor.Sound
{
    interface ISoundRenderShape
    {
        /// <summary>
        /// Draws in the current GL matrix; callers apply any placement and scale compensation
        /// first.
        /// </summary>
        void Render();
        /// <summary>
        /// Receives every attribute change of the owner, and implementations ignore names they are
        /// not bound to. New values are unboxed with a float cast, so the attribute must hold a
        /// float.
        /// </summary>
        void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e);

        /// <summary>
        /// Returns the axis aligned bounding box for this shape
        /// Bounding box is calculated in local space (standard pivot point)
        /// </summary>
        Box GetBoundingBox();
    }

     /// <summary>
     /// Renders a sphere using DrawSphere in Atf libraries
     /// </summary>
     class RenderableSphere : ISoundRenderShape
     {
         public RenderableSphere(string name, float radius, Vec4F colour)
         {
             AttributeName = name;
             Radius = radius;
             Colour = colour;
         }

         public void Render()
         {
             Gl.glColor4d(Colour.X, Colour.Y, Colour.Z, Colour.W);
             // 12 slices and 12 stacks; the colour set just before applies to the whole sphere.
             Util3D.DrawSphere(Radius, 12, 12, Util3D.RenderStyle.Solid);
         }

         public void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
         {
             if (e.MetaAttribute.Name == AttributeName)
             {
                 Radius = (float)e.NewValue;
             }
         }

         public Box GetBoundingBox()
         {
             // A cube of half-width Radius around the origin: radius 5 gives (-5, -5, -5) to (5,
             // 5, 5).
             Box boundingBox = new Box(new Vec3F(-Radius, -Radius, -Radius), new Vec3F(Radius, Radius, Radius));
             return boundingBox;
         }

         /// <summary>
         /// Name/ID of the attribute that is linked to this shape's parameter
         /// </summary>
         public string AttributeName { get { return m_name; } set { m_name = value; } }
         /// <summary>
         /// The size of the sphere
         /// </summary>
         public float Radius
         {
             get { return m_radius; }
             set { m_radius = value; }
         }
         /// <summary>
         /// The colour of the sphere, values between 0 and 1
         /// </summary>
         public Vec4F Colour { get { return m_colour; } set{ m_colour = value;} }


         private string m_name;
         private float m_radius;
         private Vec4F m_colour;
     }

     /// <summary>
     /// Renders a cube using DrawCube in Atf libraries
     /// </summary>
     class RenderableCube : ISoundRenderShape
     {
         /// <summary>
         /// Per-axis attribute names and extents, indexed 0 for X, 1 for Y and 2 for Z, in
         /// constructor order.
         /// </summary>
         string[] m_attributeName = new string[3];
         float[] m_extents = new float[3];
         Vec4F m_colour = new Vec4F();

         public RenderableCube(string nameX, float x, string nameY, float y,
                                string nameZ, float z, Vec4F colour)
         {
             m_extents[0] = x;
             m_extents[1] = y;
             m_extents[2] = z;

             m_attributeName[0] = nameX;
             m_attributeName[1] = nameY;
             m_attributeName[2] = nameZ;

             m_colour = colour;
         }

         public void Render()
         {
             Gl.glColor4d(m_colour.X, m_colour.Y, m_colour.Z, m_colour.W);
             Matrix4F matrix = new Matrix4F();
             // Scales a size-1 cube by the three extents inside its own push and pop, leaving the
             // caller's matrix untouched.
             matrix.Scale(new Vec3F(m_extents[0], m_extents[1], m_extents[2]));
             Gl.glPushMatrix();
             Gl.glMultMatrixf(matrix.ToArray());
             Util3D.DrawCube(1, Util3D.RenderStyle.Solid);
             Gl.glPopMatrix();
         }

         public void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
         {
             // Names are checked in X, Y, Z order and the first match wins, so if two axes share
             // an attribute name, only the earlier axis follows it.
             if (e.MetaAttribute.Name == m_attributeName[0])
             {
                 m_extents[0] = (float)e.NewValue;
                 return;
             }
             if (e.MetaAttribute.Name == m_attributeName[1])
             {
                 m_extents[1] = (float)e.NewValue;
                 return;
             }
             if (e.MetaAttribute.Name == m_attributeName[2])
             {
                 m_extents[2] = (float)e.NewValue;
                 return;
             }
         }

         public Box GetBoundingBox()
         {
             // Extents are treated as full edge lengths centred on the origin: extents (4, 2, 6)
             // give (-2, -1, -3) to (2, 1, 3).
             Box boundingBox = new Box( new Vec3F(-m_extents[0] * 0.5f, -m_extents[1] * 0.5f, -m_extents[2] * 0.5f)
                                        , new Vec3F(m_extents[0] * 0.5f, m_extents[1] * 0.5f, m_extents[2] * 0.5f));
             return boundingBox;
         }
     }

     public class RenderableCone : ISoundRenderShape
     {
         public RenderableCone(string lengthAttributeName, float length, string angleAttributeName, float angle, Vec4F colour)
         {
             m_lengthAttribute = lengthAttributeName;
             m_angleAttribute = angleAttributeName;
             m_length = length;
             m_angle = angle;
             // The base radius comes from the length and the angle from the axis in degrees.
             // Length 10 and angle 45 give 10 × tan 45° = 10; angle 30 gives about 5.77.
             m_baseRadius = m_length * (float)Math.Tan(m_angle * Math.PI / 180);
             m_colour = colour;
         }

         public void Render()
         {
             Gl.glColor4d(m_colour.X, m_colour.Y, m_colour.Z, m_colour.W);
             Gl.glPushMatrix();

             // Moved back by the length along Z; GetBoundingBox accordingly spans Z from -length
             // to 0.
             Matrix4F matrix = Matrix4F.CreateTranslation(new Vec3F(0, 0, -m_length));
             Gl.glMultMatrixf(matrix.ToArray());
             // Face culling is off while drawing, so faces on both sides of the cone show, and it
             // is switched on again afterwards.
             Gl.glDisable(Gl.GL_CULL_FACE);
             Util3D.DrawCone(m_baseRadius, m_length, 20, 1, Util3D.RenderStyle.Solid);
             Gl.glEnable(Gl.GL_CULL_FACE);
             Gl.glPopMatrix();
         }

         public void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
         {
             if (e.MetaAttribute.Name == m_lengthAttribute)
             {
                 m_length = (float)e.NewValue;
                 // Both branches recompute the base radius, since it depends on length and angle
                 // together.
                 m_baseRadius = m_length * (float)Math.Tan(m_angle * Math.PI / 180);
                 return;
             }
             if (e.MetaAttribute.Name == m_angleAttribute)
             {
                 m_angle = (float)e.NewValue;
                 m_baseRadius = m_length * (float)Math.Tan(m_angle * Math.PI / 180);
                 return;
             }
         }

         public Box GetBoundingBox()
         {
             Box boundingBox = new Box(new Vec3F(-m_baseRadius, -m_baseRadius, -m_length), new Vec3F(m_baseRadius, m_baseRadius, 0));
             return boundingBox;
         }

         float m_length;
         float m_angle;
         float m_baseRadius;
         string m_lengthAttribute;
         string m_angleAttribute;
         Vec4F m_colour = new Vec4F();
     }

    public class RenderableCylinder : ISoundRenderShape
    {
        public RenderableCylinder(string heightAttribute, float height, string radiusAttribute, float radius, Vec4F colour)
        {
            m_height = height;
            m_heightAttribute = heightAttribute;
            m_radius = radius;
            m_radiusAttribute = radiusAttribute;
            m_colour = colour;
        }

        public void Render()
        {
            Gl.glColor4d(m_colour.X, m_colour.Y, m_colour.Z, m_colour.W);
            // Drawn without any translation, unlike the cone; GetBoundingBox spans Z from 0 to the
            // height.
            Util3D.DrawCylinder(m_radius, m_height, 20, 1, Util3D.RenderStyle.Solid);
        }

        public void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
        {
            if (e.MetaAttribute.Name == m_heightAttribute)
            {
                m_height = (float)e.NewValue;
                return;
            }
            if (e.MetaAttribute.Name == m_radiusAttribute)
            {
                m_radius = (float)e.NewValue;
                return;
            }
        }

        public Box GetBoundingBox()
        {
            // Radius 2 and height 5 give (-2, -2, 0) to (2, 2, 5).
            Box boundingBox = new Box(new Vec3F(-m_radius, -m_radius, 0), new Vec3F(m_radius, m_radius, m_height));
            return boundingBox;
        }

        float m_height;
        float m_radius;
        string m_heightAttribute;
        string m_radiusAttribute;
        Vec4F m_colour = new Vec4F();
    }

}
