/*
 * Describes an ease-in or ease-out with a curve shape and an optional duration. It is stored as an
 * element named ease_in or ease_out, with a curve child and an optional duration child. Import
 * takes the direction from the element's own name, so that name must match the enum literal
 * exactly.
 */
using System.Xml;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class EaseInOut
    {
        public enum EaseDirection
        {
            ease_in,
            ease_out
        };

        public enum CurveType
        {
            linear,
            s_curve
        };

        private CurveType m_curve;
        private Duration m_duration;
        private EaseDirection m_direction;
        private RepertoireConfig m_config;

        public EaseInOut(EaseDirection direction)
            : this(direction, RepertoireConfig.GetInstance())
        {
        }

        public EaseInOut(EaseDirection direction, RepertoireConfig config)
        {
            m_curve = CurveType.linear;
            m_duration = null;
            m_direction = direction;
            m_config = config;
        }

        /// <summary>
        /// This parse is case-sensitive and does not map hyphens, so "s_curve" works but the
        /// "s-curve" text written by Export fails here.
        /// </summary>
        public static CurveType CurveTypeFromString(string value)
        {
            return (CurveType)System.Enum.Parse(typeof(CurveType), value);
        }

        public CurveType Curve
        {
            get { return m_curve; }
            set { m_curve = value; }
        }

        public Duration Duration
        {
            get { return m_duration; }
            set { m_duration = value; }
        }

        public EaseDirection Direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            // Add ease in / ease out node
            XmlNode childNode = Helpers.XmlHelper.CreateAndAddChildElement(document, parent, m_direction.ToString());
            // Underscores become hyphens in the file, so s_curve is written as "s-curve".
            Helpers.XmlHelper.WriteChildElementInnerText(document, childNode, "curve", m_curve.ToString().Replace('_', '-').ToLower());

            // Optional Duration
            if (m_duration != null)
            {
                m_duration.Export(document, childNode);
            }
        }

        public static EaseInOut Import(XmlNode node, RepertoireConfig config)
        {
            // Enum.Parse without ignoreCase throws for any element name other than ease_in or
            // ease_out, including "EASE_IN".
            EaseDirection direction = (EaseDirection)System.Enum.Parse(typeof(EaseDirection), node.Name);
            EaseInOut easeInOut = new EaseInOut(direction, config);

            string curveValue = Helpers.XmlHelper.ReadChildElementInnerText("curve", node, CurveType.linear.ToString());
            // Hyphens are turned back into underscores and case is ignored, so "S-Curve" reads as
            // s_curve. With no curve child, the default "linear" text is parsed.
            easeInOut.Curve = ( CurveType )System.Enum.Parse(typeof(CurveType), curveValue.Replace('-', '_'), true );

            // If we have a duration, import value
            XmlNode durationNode = Helpers.XmlHelper.GetChildNode(node, "duration");
            if (durationNode != null)
            {
                easeInOut.Duration = Runtime.Duration.Import(durationNode, config);
            }

            return easeInOut;
        }

    }
}
