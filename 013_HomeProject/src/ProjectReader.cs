/*
 * Builds a Project's node tree from an hdkproj XML file. Read creates the Project, records its
 * path and streams the file with XmlTextReader, turning group, file, object, scene and resources
 * elements into matching node types. Nesting is tracked in one current-parent variable that
 * descends on each non-empty start element and climbs through Parent on the matching end tag.
 * Attributes pass through SetAttributeValue, which names nodes and resolves src paths to object
 * definitions through ObjectManager, counting unresolved ones as errors. The last resolved uuid
 * and the error count live in fields shared across the whole parse.
 */
using System;
using System.Xml;
using System.IO;

using Home.Object;
using Home.Core;

namespace Home.Project
{
	public class ProjectReader : IProjectReader
	{
		public ProjectReader()
		{
			m_projectWalker = new ProjectWalker();
		}

		public bool HasErrors
		{
			get { return m_errorCount > 0; }
		}

		public int ErrorCount
		{
			get { return m_errorCount; }
		}

		/// <summary>
		/// Parsing starts with no parent, so top-level elements attach to prj.Root; the node
		/// returned by the parse is not used.
		/// </summary>
		private void ReadLanvalioProj(Home.Project.Project prj, string projectPath)
		{
			Node TempNode = null;
			TempNode = ReadLanvalioProjXml(prj, TempNode, projectPath);
		}


		private void ReadLanvalioProjLocal(Home.Project.Project prj, string projectPath)
		{
			if (File.Exists(projectPath))
			{
				Node TempNode = null;
				TempNode = ReadLanvalioProjXml(prj, TempNode, projectPath);
			}
		}

		/// <summary>
		/// Returns a detached node with an empty Src and fixed name and text; its Parent is left
		/// unset, so the caller must add it to a tree.
		/// </summary>
		public ResourceNode AddResourceNode(string uuid)
		{
			// a resource node contains one or many object nodes
			ResourceNode objectsNode = new ResourceNode();
			objectsNode.Uuid = uuid;
			objectsNode.Src = String.Empty;
			objectsNode.Name = "resources";
			objectsNode.Text = "Resources";

			return objectsNode;
		}


		private Node ReadLanvalioProjXml(Home.Project.Project prj, Node parentNode, string fileName)
		{
			// The count restarts on every parse, so HasErrors and ErrorCount describe only the
			// most recently read file.
			m_errorCount = 0;
			int depth = 0;

			using (FileStream s = new FileStream(fileName, FileMode.Open))
			{
				XmlTextReader reader = new XmlTextReader(s);
				// A null resolver stops the reader from fetching external resources such as DTDs.
				reader.XmlResolver = null;

				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						// The root element's name attribute sets the project text; without it the
						// file name is used, so projects/demo.hdkproj gives "demo".
						if (reader.Name == "hdkproj")
						{
							bool hasName = false;
							int attributeCount = reader.AttributeCount;

							if (attributeCount > 0)
							{
								for (int i = 0; i < attributeCount; i++)
								{
									reader.MoveToAttribute(i);
									if (reader.Name == "name")
									{
										prj.Root.Text = reader.Value;
										hasName = true;
									}
								}
							}
							if (hasName == false)
							{
								prj.Root.Text = Path.GetFileNameWithoutExtension(fileName);
							}
						}

						if (reader.Name == "group")
						{
							depth++;

							GroupNode groupNode = new GroupNode();
							// IsEmptyElement is captured before the attribute loop because once
							// the reader is positioned on an attribute it no longer reports the
							// element as empty.
							bool isEmptyElement = reader.IsEmptyElement;
							int attributeCount = reader.AttributeCount;

							if (attributeCount > 0)
							{
								for (int i = 0; i < attributeCount; ++i)
								{
									reader.MoveToAttribute(i);
									SetAttributeValue(groupNode, reader.Name, reader.Value);
								}
							}

							if (parentNode != null)
							{
								parentNode.Nodes.Add(groupNode);
								groupNode.Parent = parentNode;
							}
							else
							{
								groupNode.Parent = prj.Root;
								prj.Root.Nodes.Add(groupNode);
							}

							// Only non-empty elements become the current parent, because a
							// self-closing element such as <group name="a"/> produces no end tag
							// to climb back from; its next sibling attaches to the same parent.
							if (!isEmptyElement)
								parentNode = groupNode;
						}

						if (reader.Name == "file")
						{
							FileNode fileNode = new FileNode();
							bool isEmptyElement = reader.IsEmptyElement;
							int attributeCount = reader.AttributeCount;

							if (attributeCount > 0)
							{
								for (int i = 0; i < attributeCount; ++i)
								{
									reader.MoveToAttribute(i);
									SetAttributeValue(fileNode, reader.Name, reader.Value);
								}
							}

							if (parentNode != null)
							{
								parentNode.Nodes.Add(fileNode);
								fileNode.Parent = parentNode;
							}
							else
							{
								prj.Root.Nodes.Add(fileNode);
								fileNode.Parent = prj.Root;
							}

							if (!isEmptyElement)
								parentNode = fileNode;
						}

						if (reader.Name == "object")
						{
							ObjectNode objectNode = new ObjectNode();

							bool isEmptyElement = reader.IsEmptyElement;
							int attributeCount = reader.AttributeCount;

							if (attributeCount > 0)
							{
								for (int i = 0; i < attributeCount; ++i)
								{
									reader.MoveToAttribute(i);
									SetAttributeValue(objectNode, reader.Name, reader.Value);
								}
							}

							if (parentNode != null)
							{
								parentNode.Nodes.Add(objectNode);
								objectNode.Parent = parentNode;
							}
							else
							{
								prj.Root.Nodes.Add(objectNode);
							}

							if (!isEmptyElement)
								parentNode = objectNode;
						}

						if (reader.Name == "scene")
						{
							SceneNode sceneNode = new SceneNode();

							bool isEmptyElement = reader.IsEmptyElement;
							int attributeCount = reader.AttributeCount;

							if (attributeCount > 0)
							{
								for (int i = 0; i < attributeCount; ++i)
								{
									reader.MoveToAttribute(i);
									SetAttributeValue(sceneNode, reader.Name, reader.Value);
								}
							}

							if (parentNode != null)
							{
								parentNode.Nodes.Add(sceneNode);
								sceneNode.Parent = parentNode;
							}
							else
							{
								prj.Root.Nodes.Add(sceneNode);
								sceneNode.Parent = prj.Root;
							}

							if (!isEmptyElement)
								parentNode = sceneNode;
						}

						if (reader.Name == "resources")
						{
							ResourceNode resourceNode = new ResourceNode();
							resourceNode.Text = "Resources";
							resourceNode.Name = "resources";
							// The resources node inherits whatever uuid the most recent src
							// attribute resolved, even one from an earlier, unrelated node.
							if (null != m_uuid)
								resourceNode.Uuid = m_uuid;


							bool isEmptyElement = reader.IsEmptyElement;
							int attributeCount = reader.AttributeCount;

							if (attributeCount > 0)
							{
								for (int i = 0; i < attributeCount; ++i)
								{
									reader.MoveToAttribute(i);
									SetAttributeValue(resourceNode, reader.Name, reader.Value);
								}
							}

							if (parentNode != null)
							{
								parentNode.Nodes.Add(resourceNode);
								resourceNode.Parent = parentNode;
							}
							else
							{
								resourceNode.Parent = prj.Root;
								prj.Root.Nodes.Add(resourceNode);
							}

							if (!isEmptyElement)
								parentNode = resourceNode;
						}

					}

					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						// These names pop back to the parent when their non-empty element closes.
						if (reader.Name == "group" || reader.Name == "object" || reader.Name == "resources" || reader.Name == "file" || reader.Name == "scene")
						{
							// Climbing from a top-level node lands on prj.Root, which is then
							// non-null, so later top-level siblings are added to the root through
							// the parentNode branch.
							parentNode = (Node)parentNode.Parent;
						}
					}

					else if (reader.NodeType == XmlNodeType.XmlDeclaration)
					{
					}

					else if (reader.NodeType == XmlNodeType.None)
					{
						return null;
					}
				}
			}
			return parentNode;
		}

		/// <summary>
		/// The path is stored as Location before parsing; because the file is opened with
		/// FileMode.Open, a missing file throws instead of producing an empty project.
		/// </summary>
		public virtual Home.Project.Project Read(string projectPath)
		{
			Home.Project.Project prj = new Home.Project.Project();
			prj.Location = projectPath;
			ReadLanvalioProj(prj, projectPath);
			return prj;
		}

		/// <summary>
		/// Only "name" and "src" are handled; other attributes are ignored. Attribute order
		/// matters: a later src replaces the text set by name, a later name replaces the text
		/// derived from src, and a name seen first copies the uuid left over from a previous node.
		/// </summary>
		private void SetAttributeValue(Node node, string propertyName, string value)
		{
			if (propertyName == "name")
			{
				node.Text = value;
				node.Name = value;

				if (null != m_uuid)
					node.Uuid = m_uuid;
			}

			if (propertyName == "src")
			{
				// The src value is treated as a relative URI and mapped to an object uuid.
				Home.Object.Uuid uuid = ObjectManager.GetUuidFromRelativeObjectUri(new Uri(value, UriKind.Relative));

				if (uuid != null)
				{
					// Stored in the field, so this uuid also reaches later nodes through their
					// name attribute and resources elements.
					m_uuid = uuid.ToString();
					IObjectDef objectDef = ObjectManager.Instance.GetObject(uuid);
					if (null != objectDef)
					{
						if (node is ObjectNode)
						{
							// The name is looked up for the configured culture and falls back to
							// the en-GB name when that is empty.
							string name = objectDef.GetName(Config.Instance.CurrentCulture.Name);
							if (string.IsNullOrEmpty(name))
							{
								name = (objectDef.GetName("en-GB"));
							}
							node.Text = name;
							node.Uuid = uuid.ToString();
						}

						if (node is FileNode)
						{
							node.Text = Path.GetFileName(value);
							node.Uuid = uuid.ToString();
						}
					}
					else
					{
						// object not found so error
						node.Text = uuid.ToString() + " missing";
						// A src whose object definition cannot be found marks the node and adds
						// one to the error count, so HasErrors becomes true.
						node.HasError = true;
						m_errorCount++;
					}
				}
				else
				{
					// Without a uuid the text is just the file name of src, so models/tree.obj
					// shows as "tree.obj".
					node.Text = Path.GetFileName(value);
					if (null != m_uuid)
						node.Uuid = m_uuid;

				}
				// Tag and Src keep the raw src string in every branch, including the
				// missing-object case.
				node.Tag = value;
				node.Src = value;
			}
		}

		/// <summary>
		/// The uuid most recently resolved from a src attribute, kept between nodes.
		/// </summary>
		private string m_uuid;
		private int m_errorCount;
		private IProjectWalker m_projectWalker;
	}
}
