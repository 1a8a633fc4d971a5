/*
 * Models a transition between two named ends, From and To, played through a Via animation. It
 * writes and reads the transition as a "transition" element with from and to attributes and the
 * animation as a child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class Transition
    {
        private RepertoireConfig    m_config                = null;
        private String              m_from                  = null;
        private String              m_to                    = null;
        private Animation           m_via                   = null;

        /// <summary>
        /// Uses the config returned by RepertoireConfig.GetInstance().
        /// </summary>
        public Transition()
            : this(RepertoireConfig.GetInstance())
        {
        }

        public Transition(RepertoireConfig config)
        {
            m_config    = config;
            // Via starts as a new Animation, so Export can call it without a null check unless
            // null is assigned through Via.
            m_via       = new Animation(m_config);
        }

        public String               From                    { get { return m_from; } set { m_from = value; } }
        public String               To                      { get { return m_to; } set { m_to = value; } }
        public Animation            Via                     { get { return m_via; } set { m_via = value; } }

        /// <summary>
        /// Collects From, To and the via resource in that order, skipping any that is null or
        /// empty. From and To are listed as resources alongside the animation's.
        /// </summary>
        public List<String> ListAnimResources()
        {
            List<String> resources = new List<string>();
            if (!string.IsNullOrEmpty(m_from))
            {
                resources.Add(m_from);
            }

            if (!string.IsNullOrEmpty(m_to))
            {
                resources.Add(m_to);
            }

            if (m_via != null && !string.IsNullOrEmpty(m_via.Resource))
            {
                resources.Add(m_via.Resource);
            }

            return resources;
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode node = XmlHelper.CreateAndAddChildElement(document, parent, "transition");
            XmlHelper.AddAttribute(document, node, "from", m_from);
            XmlHelper.AddAttribute(document, node, "to", m_to);

            m_via.Export(document, node);
        }

        /// <summary>
        /// A missing from or to attribute leaves that end null, and a missing animation child keeps
        /// the default Animation made by the constructor.
        /// </summary>
        public static Transition Import(XmlNode node, RepertoireConfig config)
        {
            Transition transition   = new Transition(config);

            XmlAttribute fromAttrib = node.Attributes["from"];
            if (fromAttrib != null)
            {
                transition.From     = fromAttrib.Value;
            }

            XmlAttribute toAttrib   = node.Attributes["to"];
            if (toAttrib != null)
            {
                transition.To       = toAttrib.Value;
            }

            XmlNode animationNode  = XmlHelper.GetChildNode(node, "animation");
            if (animationNode != null)
            {
                transition.Via = Animation.Import(animationNode, config);
            }

            return transition;
        }
    }
}
