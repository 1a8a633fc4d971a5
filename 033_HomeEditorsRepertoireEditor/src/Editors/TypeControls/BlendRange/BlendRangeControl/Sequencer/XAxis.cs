/*
 * Draws the horizontal scale under the sequence: a 2 px base line, end marks, eleven evenly spaced
 * ticks with values to one decimal, and a caption. Update must run before Draw, because it sets
 * the division count, which is zero until then.
 */
using System.Drawing.Text;
using System.Drawing;
using System.Windows.Forms;


namespace Home.Editors.RepertoireEditor.Editors.TypeControls.BlendRange.BlendRangeControl.Sequencer
{
    using Graphics = System.Drawing.Graphics;
    public class XAxis
    {
        public XAxis(RectangleF bounds)
        {
            m_bounds = bounds;
            m_label = "undefined";
            m_font = new Font(FontFamily.GenericSerif, 12, FontStyle.Bold);
        }

        public string Label
        {
            get { return m_label; }
            set { m_label = value; }
        }

        public void Update(RectangleF bounds)
        {            
            m_divisions = 10;
            m_bounds = bounds;
        }

        /// <summary>
        /// Divides the absolute x by the axis width without subtracting Left. Example: with Left 10
        /// and Width 800, the tick at x 410 gives 0.5125, shown as 0.5.
        /// </summary>
        private float ClampValue(float value)
        {
            return (1.0f/(float)m_bounds.Width) * (float)value;
        }

        public void Draw(Graphics graphics)
        {
            // Draw x axis
            graphics.FillRectangle(Brushes.Black, m_bounds.X, m_bounds.Y, m_bounds.Width, 2);

            // Draw far left and right marks            
            graphics.FillRectangle(Brushes.Black, m_bounds.Left, m_bounds.Y, 1, 10);
            graphics.FillRectangle(Brushes.Black, m_bounds.Right, m_bounds.Y, 1, 10);

            // Draw fractions
            float distance = (float)(m_bounds.Width) / m_divisions;
            // The loop includes i equal to m_divisions, so both ends get a tick and a value. Each
            // value is centered on its tick in a 15 px high box 10 px below the axis line.
            for (int i = 0; i <= m_divisions; ++i)
            {
                var x = m_bounds.Left + i * distance;
                graphics.FillRectangle(Brushes.Black, x, m_bounds.Y, 1, 10);

                var number = ClampValue(x);
                var text = number.ToString("F1");
                SizeF stringSize = graphics.MeasureString(text, m_font);
                graphics.DrawString(text, m_font, Brushes.Black,
                    new RectangleF(x - stringSize.Width * 0.5f, (float)(m_bounds.Y) + 10,
                               stringSize.Width, 15));
            }

            SizeF lbl = graphics.MeasureString(m_label, m_font);
            // The caption's x comes from the axis width alone, without adding m_bounds.X. Its y
            // puts the bottom of the text on the bottom of the axis area.
            float lblX = (float)(m_bounds.Width) * 0.5f - lbl.Width * 0.5f;
            float lblY = (float)(m_bounds.Bottom) - lbl.Height;

            RectangleF lblR = new RectangleF(lblX, lblY, lbl.Width, lbl.Height);
            graphics.DrawString(m_label, m_font, Brushes.Black, lblR);
        }


        #region Axis variables
        private Font m_font;
        private RectangleF m_bounds;
        private int m_divisions;
        private string m_label;
        #endregion
    }
}
