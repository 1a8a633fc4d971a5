/*
 * Writes a Project's node tree as indented XML. The output has an hdkproj root element in a fixed
 * namespace carrying version and name, then a metadata element, then one element per node, emitted
 * by paired WriteStartNode and WriteEndNode calls around WriteRecursive. Start and end must make
 * the same choice for each node so the elements balance. ShouldAdd decides for file, group and
 * resources nodes by whether the writer is inside an object, using the writer, m_objectDepth and
 * m_inObject fields shared across the recursion. Save writes the main file keeping only the nodes
 * outside objects.
 */
using System.Xml;

namespace Home.Project
{
	public class ProjectWriter : IProjectWriter
	{
		public const string kProjectExtension = "hdkproj";
		public const string kLocalExtension = "hdkproj.local";

		const string kLanvalioNamespace = "http://schemas.example/schema/hdkproject";
		const string kVersion = "1.65";


		public virtual void	Save(Home.Project.Project prj)
		{
			SaveLanvalioProj(prj);
		}

		private void SaveLanvalioProj(Home.Project.Project prj)
		{
			XmlSaver(prj, prj.Location, true, false);
		}

		private void SaveLanvalioProjLocal(Home.Project.Project prj)
		{
			XmlSaver(prj, prj.LocationOfLanvalioProjLocal, false, true);
		}

		private void XmlSaver(Home.Project.Project prj, string saveFile, bool outerGroupsAllowed, bool innerGroupsAllowed)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;

			// The writer is kept in a field so the recursive helpers write to the same document;
			// it is disposed when the using block ends.
			using (writer = XmlWriter.Create(saveFile, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement(kProjectExtension, kLanvalioNamespace);

				writer.WriteAttributeString("version", kVersion);
				writer.WriteAttributeString("name", prj.Root.Text);

				// write the metadata for this project
				writer.WriteStartElement("metadata");
				// "F" is the full date and long time pattern of the current culture.
				writer.WriteAttributeString("savedateutc", prj.MetaData.SaveDate.ToString("F"));
				writer.WriteAttributeString("projectlocation", prj.Location);
				// Only the directory part of ProjectRoot is written.
				writer.WriteAttributeString("projectroot", System.IO.Path.GetDirectoryName(prj.ProjectRoot));
				writer.WriteEndElement();

				foreach (Node n in prj.Root)
				{
					WriteStartNode(n, outerGroupsAllowed, innerGroupsAllowed);
					WriteRecursive(n, outerGroupsAllowed, innerGroupsAllowed);
					WriteEndNode(n, outerGroupsAllowed, innerGroupsAllowed);
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		private void WriteRecursive(Node parentNode, bool outerGroupsAllowed, bool innerGroupsAllowed)
		{
			foreach (Node node in parentNode.Nodes)
			{
				WriteStartNode(node, outerGroupsAllowed, innerGroupsAllowed);
				WriteRecursive(node, outerGroupsAllowed, innerGroupsAllowed);
				WriteEndNode(node, outerGroupsAllowed, innerGroupsAllowed);
			}
		}

		/// <summary>
		/// Returns true outside any object when outerGroupsAllowed, and inside one when
		/// innerGroupsAllowed. With Save's (true, false), a group nested in an object writes no
		/// tag, but its children are still visited.
		/// </summary>
		public bool ShouldAdd(bool outerGroupsAllowed, bool innerGroupsAllowed)
		{
			bool inObject = !m_inObject;

			if (outerGroupsAllowed)
				if (inObject == true)
					return true;

			if (innerGroupsAllowed)
				if (m_inObject == true)
					return true;

			return false;
		}

		private void WriteStartNode(Node node, bool outerGroupsAllowed, bool innerGroupsAllowed)
		{
			// The match is on the exact full type name, so a subclass of these node types falls to
			// default and writes nothing.
			switch ("" + node.GetType())
			{
				case "Home.Project.FileNode":
					if (!ShouldAdd(outerGroupsAllowed, innerGroupsAllowed))
						return;
					writer.WriteStartElement("file");
					writer.WriteAttributeString("src", node.Src.ToString());
					break;

				case "Home.Project.GroupNode":
					if (!ShouldAdd(outerGroupsAllowed, innerGroupsAllowed))
						return;
					GroupNode groupNode = (GroupNode)node;
					// A read-only group writes no element, but WriteRecursive still writes its
					// children into the enclosing element.
					if (groupNode.ReadOnly == false)
					{
						writer.WriteStartElement("group");
						writer.WriteAttributeString("name", node.Text);
					}
					break;

				case "Home.Project.ObjectNode":
					// Objects are counted, so an inner object ending leaves the flag set while the
					// outer one is still open.
					m_objectDepth++;
					m_inObject = true;
					writer.WriteStartElement("object");
					writer.WriteAttributeString("src", node.Src.ToString());
					break;

				case "Home.Project.SceneNode":
					// Scenes are written regardless of the allow flags.
					writer.WriteStartElement("scene");
					writer.WriteAttributeString("src", node.Src.ToString());
					break;

				case "Home.Project.ResourceNode":
					if (!ShouldAdd(outerGroupsAllowed, innerGroupsAllowed))
						return;
					writer.WriteStartElement("resources");
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// For a file, group or resources node, ShouldAdd sees the same m_inObject here as at its
		/// start, because every object opened among its descendants has closed again by the time
		/// this runs.
		/// </summary>
		private void WriteEndNode(Node node, bool outerGroupsAllowed, bool innerGroupsAllowed)
		{
			switch ("" + node.GetType())
			{
				case "Home.Project.FileNode":
					if (!ShouldAdd(outerGroupsAllowed, innerGroupsAllowed))
						return;
					writer.WriteEndElement();
					break;

				case "Home.Project.GroupNode":
					if (!ShouldAdd(outerGroupsAllowed, innerGroupsAllowed))
						return;
					GroupNode groupNode = (GroupNode)node;
					if (groupNode.ReadOnly == false)
					{
						writer.WriteEndElement();
					}
					break;

				case "Home.Project.ObjectNode":
					m_objectDepth--;
					m_inObject = m_objectDepth > 0;
					writer.WriteEndElement();
					break;

				case "Home.Project.SceneNode":
					writer.WriteEndElement();
					break;

				case "Home.Project.ResourceNode":
					if (!ShouldAdd(outerGroupsAllowed, innerGroupsAllowed))
						return;
					writer.WriteEndElement();
					break;

				default:
					break;
			}
		}

		private XmlWriter writer;
		private bool m_inObject;
		private int m_objectDepth;
	}
}
