/*
 * Adapts an annotation DOM node. Text and Location read and write its text and x/y attributes,
 * while Bounds is a cached rectangle that Synchronize keeps in step with Location in one direction
 * or the other, depending on whether Bounds was assigned since the last call.
 */
using System;

using System.Drawing;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Editors;
namespace Home.Editors.RepertoireEditor {
	public class Annotation : DomNodeAdapter, IAnnotation	 {
		protected override void OnNodeSet()
		{
			if (string.IsNullOrEmpty(Text))
			{
				// Empty or missing text gets this placeholder before the first sync.
				Text = "Add a comment here";
			}
			
			Synchronize();
			
			base.OnNodeSet();
		}
		public String Text
		{
			get => (String)DomNode.GetAttribute(Schema.annotationType.textAttribute);
            set => DomNode.SetAttribute(Schema.annotationType.textAttribute, value);
        }
		public Point Location
		{
			get
			{
				return new Point(GetAttribute<int>(Schema.annotationType.xAttribute), GetAttribute<int>(Schema.annotationType.yAttribute));
			}
			set
			{
                SetAttribute(Schema.annotationType.xAttribute, value.X);
                SetAttribute(Schema.annotationType.yAttribute, value.Y);
			}
		}
		Rectangle m_bounds;

		public Rectangle Bounds
		{
			get { return m_bounds; }
			set
			{
				m_bounds = value;
				// Marks the rectangle as newer than the attributes; for example, Bounds =
				// (10,20,80,30) makes the next Synchronize write X=10, Y=20 back to the node.
				m_invalid = true;
			}
		}
		public void SetTextSize(Size size)
		{
			// Changes only the size and leaves the invalid flag alone, so the next Synchronize
			// still reads the location from the attributes and resets this size to empty.
			m_bounds.Size = size;
		}
		bool m_invalid;

		public  void Synchronize()
		{
			if (m_invalid)
			{
				m_invalid = false;
				Location = m_bounds.Location;
			}
			else
			{
				m_bounds.Location = Location;
				m_bounds.Size = Size.Empty;
			}
		}
	}


}
