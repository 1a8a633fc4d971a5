/*
 * A Panel whose window region is a rounded rectangle, so the control is clipped to rounded
 * corners. Each size change rebuilds the region from RoundRect with the current RoundRadius;
 * setting RoundRadius alone does not reshape the panel until the next resize or an explicit
 * UpdateRegion call.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel;

namespace Home.Editors
{
    public class RoundedPanel : Panel
    {
        private IContainer components;

        // Attributes

        private int roundRadius = 5;
        public int RoundRadius
        {
            get { return roundRadius; }
            set { roundRadius = value; }
        }

        // Helpers

        public RoundedPanel()
            : base()
        {
            this.InitializeComponent();

            this.SizeChanged += new EventHandler( RoundedPanel_SizeChanged );
        }

        private void RoundedPanel_SizeChanged( object sender, EventArgs e )
        {
            this.UpdateRegion();
        }

        public void UpdateRegion()
        {
            this.Region = new
              Region( RoundRect
              ( new Rectangle( 0, 0, this.Width, this.Height ),
                RoundRadius ) );
        }

        public static GraphicsPath RoundRect( Rectangle rectangle, int roundRadius )
        {
            Rectangle baseRect =
              Rectangle.Inflate( rectangle, -roundRadius, -roundRadius );

            GraphicsPath GrPath = new GraphicsPath();

            GrPath.StartFigure();
            // The rectangle shrinks by the radius on each side and a quarter circle is drawn
            // around each inner corner; e.g. 100x40 with radius 5 gives inner box (5,5,90,30), and
            // the bottom-right arc's bounds are (89,29,10,10), ending at pixel 99.
            GrPath.AddArc( RoundBounds( baseRect.Right - 1, baseRect.Bottom - 1, roundRadius ), 0, 90 );
            GrPath.AddArc( RoundBounds( baseRect.Left, baseRect.Bottom - 1, roundRadius ), 90, 90 );
            GrPath.AddArc( RoundBounds( baseRect.Left, baseRect.Top, roundRadius ), 180, 90 );
            GrPath.AddArc( RoundBounds( baseRect.Right - 1, baseRect.Top, roundRadius ), 270, 90 );
            GrPath.CloseFigure();
            return GrPath;

        }

        /// <summary>
        /// Square of side 2*rounding centred on (x, y), the box AddArc needs for a circle of that
        /// radius around the point.
        /// </summary>
        private static Rectangle RoundBounds( int x, int y, int rounding )
        {
            return new Rectangle( x - rounding, y - rounding, 2 * rounding, 2 * rounding );
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RoundedPanel
            // 
            this.Size = new System.Drawing.Size(578, 102);
            this.ResumeLayout( false );
        }
    }
}
