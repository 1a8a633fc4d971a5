/*
 * Holds one locomotion entry: a speed, an optional threshold and a resource name. It converts the
 * entry to and from a locomotion element with threshold, speed and resource children.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Locomotion {
        private float m_speed;
        private float m_threshold;
        private string m_resource;
        public Locomotion() {
            m_speed = 0f;
            // A negative threshold means there is none. Export then omits the element, and Import
            // leaves -1 when the element is absent, so the absence survives a round trip.
            m_threshold = -1;
            m_resource = null;
        }
        public float Speed {
            get { return m_speed; }
            set { m_speed = value; }
        }
        public float Threshold {
            get { return m_threshold; }
            set { m_threshold = value; }
        }
        /// <summary>
        /// Set when Resource names a blend tree rather than an animation. Not written to the file.
        /// </summary>
        public bool IsBlendTreeResource { get; set; }
        public string Resource {
            get { return m_resource; }
            set { m_resource = value; }
        }
        public void Export( XmlDocument document , XmlNode parent ) {
            XmlNode locomotion = XmlHelper.CreateAndAddChildElement( document, parent, "locomotion");
            // For example, a threshold of 0.5 is written, while the default -1 is skipped.
            if( m_threshold >= 0 ) {
                XmlHelper.WriteChildElementInnerText( document, locomotion, "threshold", m_threshold.ToString() );
            }
            XmlHelper.WriteChildElementInnerText( document, locomotion, "speed", m_speed.ToString() );
            XmlHelper.WriteChildElementInnerText( document, locomotion, "resource", m_resource );
        }
        public static Locomotion Import( XmlNode node, RepertoireConfig config ) {
            Locomotion locomotion = new Locomotion();
            XmlNode thresholdNode = XmlHelper.GetChildNode( node, "threshold" );
            if( thresholdNode != null ) {
                locomotion.Threshold = float.Parse( thresholdNode.InnerText );
            }
            // Speed falls back to the text "0" and resource to an empty string when their elements
            // are missing. A threshold that is present must parse as a float, or Import throws.
            locomotion.Speed = float.Parse( XmlHelper.ReadChildElementInnerText( "speed", node,"0") );
            locomotion.Resource = XmlHelper.ReadChildElementInnerText( "resource", node,string.Empty );
            return locomotion;
        }
    }
}
