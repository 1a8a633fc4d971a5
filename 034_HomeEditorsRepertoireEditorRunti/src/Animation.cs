/*
 * Models one animation reference and its XML form: an <animation> element whose text is the
 * resource and whose attributes carry the type and two optional flags. Export writes each flag
 * only when it is set, and Import treats a missing flag as false, so a default animation is saved
 * as just its type and text and reads back unchanged.
 */
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// An animation played by a state or transition:
    /// &lt;animation type="skeletal|blend" [blend_tree="true"] [override_duration="true"]&gt;resource&lt;/animation&gt;
    /// </summary>
    public class Animation
    {
        /// <summary>
        /// The member names, lowercased, are the values written to the type attribute.
        /// </summary>
        public enum AnimationType
        {
            Skeletal,
            Blend
        }

        private RepertoireConfig    m_config                = null;
        private string              m_resource              = null;
        private AnimationType       m_type                  = AnimationType.Skeletal;
        private bool                m_overrideDuration      = false;
        private bool                m_isBlendTree           = false;

        public Animation()
        {
        }

        public Animation(RepertoireConfig config)
        {
            m_config = config;
        }

        public string               Resource                { get { return m_resource; } set { m_resource = value; } }
        public AnimationType        Type                    { get { return m_type; } set { m_type = value; } }
        public bool                 OverrideDuration        { get { return m_overrideDuration; } set { m_overrideDuration = value; } }
        public bool                 IsBlendTree             { get { return m_isBlendTree; } set { m_isBlendTree = value; } }

        public void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "animation");
            // Lowercasing the enum name gives "skeletal" or "blend", the forms that Import
            // compares against.
            XmlHelper.AddAttribute(document, node, "type", m_type.ToString().ToLower());
            if (m_isBlendTree)
            {
                XmlHelper.AddAttribute(document, node, "blend_tree", "true");
            }
            if (m_overrideDuration)
            {
                XmlHelper.AddAttribute(document, node, "override_duration", "true");
            }
            node.InnerText = m_resource;
        }

        public static Animation Import(XmlNode node, RepertoireConfig config)
        {
            Animation animation = new Animation(config);
            XmlAttribute typeAttribute = node.Attributes["type"];
            // Anything other than exactly "blend", including a missing attribute or "Blend",
            // leaves the default Skeletal.
            if (typeAttribute != null && typeAttribute.Value == "blend")
            {
                animation.Type = AnimationType.Blend;
            }
            // Each flag is true only for the exact value "true"; the null check comes first so a
            // missing attribute yields false instead of throwing on .Value.
            animation.IsBlendTree = node.Attributes["blend_tree"] != null && node.Attributes["blend_tree"].Value == "true";
            animation.OverrideDuration = node.Attributes["override_duration"] != null && node.Attributes["override_duration"].Value == "true";
            // InnerText joins all descendant text, so the resource is the element's entire text
            // content.
            animation.Resource = node.InnerText;
            return animation;
        }
    }
}
