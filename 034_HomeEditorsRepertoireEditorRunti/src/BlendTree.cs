/*
 * Models a named blend tree as a flat list of nodes and moves it to and from XML. Each node has
 * eight numbered input slots and a list of ranges that blend pairs of those slots. Export writes
 * the nodes in list order, and Import rebuilds them in that same order in a new tree. An input
 * that points at another node holds only that node's id, which GetNodeById looks up in the same
 * list. Numbers use the invariant culture on both sides, so the decimal separator doesn't depend
 * on the locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Written by its name and read back with Enum.Parse, which is case sensitive, so the name in
    /// the file must match a member exactly.
    /// </summary>
    public enum BlendTreeType
    {
        Default,
    }

    /// <summary>
    /// An input of a blend node: an animation resource or another node of the tree.
    /// </summary>
    public interface IBlendNodeInput
    {
        string Identifier { get; }
    }

    public class ResourceInput : IBlendNodeInput
    {
        private string m_identifier;

        public ResourceInput(string resource)
        {
            m_identifier = resource;
        }

        public string Identifier { get { return m_identifier; } }
    }

    /// <summary>
    /// Holds the id of another node in the same tree; Export writes it as node="..", and
    /// GetNodeById finds the target.
    /// </summary>
    public class BlendNodeRefInput : IBlendNodeInput
    {
        private string m_identifier;

        public BlendNodeRefInput(string nodeId)
        {
            m_identifier = nodeId;
        }

        public string Identifier { get { return m_identifier; } }
    }

    /// <summary>
    /// Where two inputs of a node blend: from Start to End of the control variable.
    /// </summary>
    public class BlendRange
    {
        /// <summary>
        /// Input0 and Input1 are slot indices into the owning node's Inputs array.
        /// </summary>
        public int Input0 { get; set; }
        public int Input1 { get; set; }
        public double Start { get; set; }
        public double End { get; set; }
    }

    /// <summary>
    /// A node of a blend tree: up to eight inputs blended by a control variable (a register).
    /// </summary>
    public class BlendNode
    {
        /// <summary>
        /// Fixes the slot count: Inputs always has 8 entries, Export loops over exactly this many,
        /// and Import throws IndexOutOfRangeException for an index outside 0 to 7.
        /// </summary>
        public const int InputCount = 8;

        /// <summary>
        /// A null slot is empty and Export leaves it out, so slot numbers in a file can have gaps,
        /// e.g. inputs only at 0 and 3.
        /// </summary>
        private IBlendNodeInput[] m_inputs = new IBlendNodeInput[InputCount];
        private List<BlendRange> m_blendRanges = new List<BlendRange>();

        public string Id { get; set; }
        public string ControlVariable { get; set; }
        public bool Curve { get; set; }
        /// <summary>
        /// Only nodes with this set get an output attribute; Import treats a missing one as false.
        /// </summary>
        public bool Output { get; set; }
        public IBlendNodeInput[] Inputs { get { return m_inputs; } }
        public List<BlendRange> BlendRanges { get { return m_blendRanges; } }
    }

    /// <summary>
    /// A named tree of blend nodes; the node marked Output is its result.
    /// &lt;blend_tree name=".." type=".."&gt;&lt;node id=".." control_variable=".." curve=".." [output="true"]&gt;
    /// &lt;input index=".." node|resource=".."/&gt;&lt;range input0 input1 start end/&gt;&lt;/node&gt;&lt;/blend_tree&gt;
    /// </summary>
    public class BlendTree
    {
        private List<BlendNode> m_blendNodes = new List<BlendNode>();

        public string Name { get; set; }
        public BlendTreeType BlendTreeType { get; set; }
        public List<BlendNode> BlendNodes { get { return m_blendNodes; } }

        /// <summary>
        /// The first node marked Output in list order, or null when none is; any later marked node
        /// is never returned.
        /// </summary>
        public BlendNode GetOutputNode()
        {
            return m_blendNodes.Find(node => node.Output);
        }

        /// <summary>
        /// The first node whose Id equals id by ordinal comparison, or null; with duplicate ids the
        /// earlier node wins.
        /// </summary>
        public BlendNode GetNodeById(string id)
        {
            return m_blendNodes.Find(node => node.Id == id);
        }

        public void Export(XmlDocument document, XmlNode parent)
        {
            XmlNode treeNode = XmlHelper.CreateAndAddChildElement(document, parent, "blend_tree");
            XmlHelper.AddAttribute(document, treeNode, "name", Name);
            XmlHelper.AddAttribute(document, treeNode, "type", BlendTreeType.ToString());
            foreach (BlendNode blendNode in m_blendNodes)
            {
                XmlNode node = XmlHelper.CreateAndAddChildElement(document, treeNode, "node");
                XmlHelper.AddAttribute(document, node, "id", blendNode.Id);
                XmlHelper.AddAttribute(document, node, "control_variable", blendNode.ControlVariable);
                XmlHelper.AddAttribute(document, node, "curve", blendNode.Curve ? "true" : "false");
                if (blendNode.Output)
                {
                    XmlHelper.AddAttribute(document, node, "output", "true");
                }
                // Walks every slot by index rather than compacting, so each input keeps its slot
                // number in the index attribute.
                for (int i = 0; i < BlendNode.InputCount; i++)
                {
                    IBlendNodeInput input = blendNode.Inputs[i];
                    if (input == null)
                    {
                        continue;
                    }
                    XmlNode inputNode = XmlHelper.CreateAndAddChildElement(document, node, "input");
                    XmlHelper.AddAttribute(document, inputNode, "index", i.ToString(CultureInfo.InvariantCulture));
                    // A node reference writes a node attribute; any other input, ResourceInput
                    // included, writes resource.
                    XmlHelper.AddAttribute(document, inputNode, input is BlendNodeRefInput ? "node" : "resource", input.Identifier);
                }
                foreach (BlendRange range in blendNode.BlendRanges)
                {
                    XmlNode rangeNode = XmlHelper.CreateAndAddChildElement(document, node, "range");
                    XmlHelper.AddAttribute(document, rangeNode, "input0", range.Input0.ToString(CultureInfo.InvariantCulture));
                    XmlHelper.AddAttribute(document, rangeNode, "input1", range.Input1.ToString(CultureInfo.InvariantCulture));
                    XmlHelper.AddAttribute(document, rangeNode, "start", range.Start.ToString(CultureInfo.InvariantCulture));
                    XmlHelper.AddAttribute(document, rangeNode, "end", range.End.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// A required attribute that is missing makes Attributes[..] return null, and the .Value
        /// access throws NullReferenceException. Only output is optional, along with whichever of
        /// node or resource an input leaves out.
        /// </summary>
        public static BlendTree Import(XmlNode treeNode)
        {
            BlendTree tree = new BlendTree();
            tree.Name = treeNode.Attributes["name"].Value;
            tree.BlendTreeType = (BlendTreeType)System.Enum.Parse(typeof(BlendTreeType), treeNode.Attributes["type"].Value);
            foreach (XmlNode node in XmlHelper.GetChildNodes(treeNode, "node"))
            {
                BlendNode blendNode = new BlendNode();
                blendNode.Id = node.Attributes["id"].Value;
                blendNode.ControlVariable = node.Attributes["control_variable"].Value;
                // Only the exact lowercase text true sets Curve; True or 1 read as false.
                blendNode.Curve = node.Attributes["curve"].Value == "true";
                blendNode.Output = node.Attributes["output"] != null && node.Attributes["output"].Value == "true";
                foreach (XmlNode inputNode in XmlHelper.GetChildNodes(node, "input"))
                {
                    // Inputs may come in any order, and a repeated index overwrites the earlier
                    // slot.
                    int index = int.Parse(inputNode.Attributes["index"].Value, CultureInfo.InvariantCulture);
                    XmlAttribute refAttribute = inputNode.Attributes["node"];
                    // A node attribute takes precedence; resource is read only when node is
                    // absent.
                    blendNode.Inputs[index] = refAttribute != null ? (IBlendNodeInput)new BlendNodeRefInput(refAttribute.Value) : new ResourceInput(inputNode.Attributes["resource"].Value);
                }
                foreach (XmlNode rangeNode in XmlHelper.GetChildNodes(node, "range"))
                {
                    BlendRange range = new BlendRange();
                    range.Input0 = int.Parse(rangeNode.Attributes["input0"].Value, CultureInfo.InvariantCulture);
                    range.Input1 = int.Parse(rangeNode.Attributes["input1"].Value, CultureInfo.InvariantCulture);
                    // Parsed with the invariant culture to match Export, so 0.5 still reads as 0.5
                    // under a locale that uses commas.
                    range.Start = double.Parse(rangeNode.Attributes["start"].Value, CultureInfo.InvariantCulture);
                    range.End = double.Parse(rangeNode.Attributes["end"].Value, CultureInfo.InvariantCulture);
                    blendNode.BlendRanges.Add(range);
                }
                tree.BlendNodes.Add(blendNode);
            }
            return tree;
        }
    }
}
