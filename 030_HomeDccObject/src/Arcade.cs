namespace Home.Dcc.Object
{
    /// <summary>
    /// An arcade cabinet screen: its default screen texture (relative to the build folder) and
    /// three corners of the screen quad.
    /// </summary>
    public class Arcade : IObjectComparable
    {
        private string m_defaultScreenTexture = "";
        private Point3D m_screenTL = new Point3D();
        private Point3D m_screenBL = new Point3D();
        private Point3D m_screenBR = new Point3D();

        public string DefaultScreenTexture
        {
            get { return m_defaultScreenTexture; }
            set { m_defaultScreenTexture = value; }
        }

        public Point3D ScreenTL
        {
            get { return m_screenTL; }
            set { m_screenTL = value; }
        }

        public Point3D ScreenBL
        {
            get { return m_screenBL; }
            set { m_screenBL = value; }
        }

        public Point3D ScreenBR
        {
            get { return m_screenBR; }
            set { m_screenBR = value; }
        }

        /// <summary>
        /// Same texture (ignoring case) and the three corners within the Point3D tolerance.
        /// </summary>
        public bool IsEquivalent(object a)
        {
            Arcade b = a as Arcade;
            if (b == null)
            {
                return false;
            }
            return string.Equals(m_defaultScreenTexture, b.DefaultScreenTexture, System.StringComparison.OrdinalIgnoreCase)
                && m_screenTL.IsEquivalent(b.ScreenTL) && m_screenBL.IsEquivalent(b.ScreenBL) && m_screenBR.IsEquivalent(b.ScreenBR);
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", m_defaultScreenTexture, m_screenTL.ToString());
        }
    }
}
