using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Home.Editors
{
	/// <summary>
	/// This control is used to create styled icons using the off-by-1 pixel provided
	/// The layers are drawn in the order they are added, the bottom most layer being drawn first
	/// 
	/// Each layer image must be the same size
	/// </summary>
	public partial class LayeredImageBox : UserControl
	{
		class Layer
		{
			public Image Image
			{
				get { return m_image; }
				set { m_image = value; }
			}

			public bool Visible
			{
				get { return m_visible; }
				set { m_visible = value; }
			}

			
			/// <summary>
			/// Layers start hidden, since a bool defaults to false, and stay hidden until
			/// SetVisible is called.
			/// </summary>
			public Layer(Image image)
			{
				this.Image = image;
			}
			private Image m_image;
			private bool m_visible;
		}
		
		public LayeredImageBox()
		{
			InitializeComponent();

			label.ImageAlign = ContentAlignment.MiddleCenter;
		}

		private Size m_drawBufferSize = new Size();
		private Dictionary<string, Layer> m_layers = new Dictionary<string, Layer>();

		/// <summary>
		/// Every visible layer is stretched to the size of the last non-null image added. Calling
		/// this before any image is added makes a 0 by 0 bitmap, which throws.
		/// </summary>
		public void Redraw()
		{
			Bitmap newBmp = new Bitmap(m_drawBufferSize.Width, m_drawBufferSize.Height);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBmp);

			foreach (Layer l in m_layers.Values)
			{
				if (l.Visible && l.Image != null)
				{
					g.DrawImage(l.Image, 0, 0, m_drawBufferSize.Width, m_drawBufferSize.Height);
				}
			}
			label.Image = newBmp;
		}
		
		public void AddLayer(string id, Image image)
		{
			if (image != null)
			{
				// A null image keeps the previous buffer size.
				m_drawBufferSize = image.Size;
			}

			// Adding an id that already exists throws ArgumentException.
			m_layers.Add(id, new Layer(image));
		}

		public void SetVisible(bool visible)
		{
			foreach(string key in m_layers.Keys)
			{
				m_layers[key].Visible = visible;
			}
		}
		public void SetVisible(string id, bool visible)
		{
			// The id is lowercased before the lookup, so only layers added with lowercase ids can
			// be reached here.
			if (m_layers.ContainsKey(id.ToLower()))
			{
				m_layers[id.ToLower()].Visible = visible;
			}
		}
	}
}
