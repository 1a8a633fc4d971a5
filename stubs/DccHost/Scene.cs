// Stands in for the DCC's scene: meshes, materials and fixes read from a small XML file, e.g.
//   <Scene>
//     <Mesh name="|room|floor" collisionFilter="257" reflectCode="1" materials="Mirror" selected="1" />
//     <Material name="Mirror" reflectionId="0" />
//     <Fix alias="Normals" name="Unlock normals" command="HomeAutoFix" arg="|room|floor" />
//   </Scene>
// Every command that changes the scene writes the file back.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DccHost
{
    class Scene
    {
        readonly string m_path;
        readonly XmlDocument m_doc = new XmlDocument();

        public Scene(string path)
        {
            m_path = path;
            m_doc.Load(path);
        }

        IEnumerable<XmlElement> Elements(string name)
        {
            foreach (XmlNode node in m_doc.DocumentElement.SelectNodes(name))
            {
                yield return (XmlElement)node;
            }
        }

        XmlElement FindMesh(string name)
        {
            foreach (XmlElement mesh in Elements("Mesh"))
            {
                if (mesh.GetAttribute("name") == name)
                {
                    return mesh;
                }
            }
            return null;
        }

        static string Leaf(string path)
        {
            return path.Substring(path.LastIndexOf('|') + 1);
        }

        void Save()
        {
            m_doc.Save(m_path);
        }

        public object Run(string name, List<object> args, string id)
        {
            switch (name)
            {
                case "HIPC_EditCollisionFilterInfo_GetValues":
                case "HIPC_EditCollisionFilterInfo_GetAllValues":
                {
                    // name,value pairs; a mesh without the attribute gives an empty value
                    bool selectedOnly = name.EndsWith("_GetValues");
                    List<string> pairs = new List<string>();
                    foreach (XmlElement mesh in Elements("Mesh"))
                    {
                        if (!selectedOnly || mesh.GetAttribute("selected") == "1")
                        {
                            pairs.Add(mesh.GetAttribute("name"));
                            pairs.Add(mesh.GetAttribute("collisionFilter"));
                        }
                    }
                    return string.Join(",", pairs.ToArray());
                }
                case "HIPC_EditCollisionFilterInfo_SetValue":
                {
                    // -1 asks for the default, which is the attribute's absence
                    long value = (long)args[1];
                    int count = 0;
                    foreach (string path in (string[])args[0])
                    {
                        XmlElement mesh = FindMesh(path);
                        if (mesh == null)
                        {
                            continue;
                        }
                        if (value == -1)
                        {
                            mesh.RemoveAttribute("collisionFilter");
                        }
                        else
                        {
                            mesh.SetAttribute("collisionFilter", unchecked((uint)value).ToString(CultureInfo.InvariantCulture));
                        }
                        ++count;
                    }
                    Save();
                    return count;
                }
                case "HIPC_Serialize_GetString":
                {
                    List<string> records = new List<string>();
                    foreach (XmlElement material in Elements("Material"))
                    {
                        records.Add("mat$" + material.GetAttribute("name") + "$" + material.GetAttribute("reflectionId"));
                    }
                    foreach (XmlElement mesh in Elements("Mesh"))
                    {
                        records.Add("mesh$" + mesh.GetAttribute("name") + "$" + mesh.GetAttribute("reflectCode") + "$" + (mesh.GetAttribute("selected") == "1" ? "1" : "0"));
                    }
                    return string.Join("%", records.ToArray());
                }
                case "HIPC_Serialize_SetString":
                {
                    foreach (string record in ((string)args[0]).Split('%'))
                    {
                        string[] fields = record.Split('$');
                        if (fields.Length < 3)
                        {
                            continue;
                        }
                        foreach (XmlElement element in Elements(fields[0] == "mat" ? "Material" : "Mesh"))
                        {
                            if (element.GetAttribute("name") == fields[1])
                            {
                                element.SetAttribute(fields[0] == "mat" ? "reflectionId" : "reflectCode", fields[2]);
                            }
                        }
                    }
                    Save();
                    return 1;
                }
                case "HIPC_SelectMaterialMeshes":
                {
                    List<string> materials = new List<string>((string[])args[0]);
                    return Select(mesh => new List<string>(mesh.GetAttribute("materials").Split(' ')).Exists(materials.Contains));
                }
                case "HomeSelect":
                {
                    // a full path or the last part of it names a mesh
                    List<string> names = new List<string>(args[0] as string[] ?? new string[] { Convert.ToString(args[0]) });
                    return Select(mesh => names.Contains(mesh.GetAttribute("name")) || names.Contains(Leaf(mesh.GetAttribute("name"))));
                }
                case "HomeClearSelection":
                    return Select(mesh => false);
                case "HomeGetHostWindow":
                    // no window here; 0 leaves a tool's window unowned
                    return 0;
                case "HomeAutoFix":
                    Console.WriteLine("// Auto-fix requested for: {0}", args.Count > 0 ? args[0] : "");
                    return 1;
                case "HomeGetFixes":
                {
                    List<string> aliases = new List<string>(Convert.ToString(args[0]).Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    StringBuilder xml = new StringBuilder("<Fixes>");
                    foreach (XmlElement fix in Elements("Fix"))
                    {
                        if (aliases.Contains(fix.GetAttribute("alias")))
                        {
                            xml.AppendFormat("<Fix name=\"{0}\" command=\"{1}\" arg=\"{2}\" />",
                                SecurityElementEscape(fix.GetAttribute("name")), SecurityElementEscape(fix.GetAttribute("command")), SecurityElementEscape(fix.GetAttribute("arg")));
                        }
                    }
                    return xml.Append("</Fixes>").ToString();
                }
                case "HomeShowReport":
                    return ShowReport(Convert.ToInt32(args[0]), Convert.ToString(args[1]), Convert.ToString(args[2]), id);
            }
            throw new InvalidOperationException("Cannot find procedure \"" + name + "\".");
        }

        static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        int Select(Predicate<XmlElement> pick)
        {
            int count = 0;
            foreach (XmlElement mesh in Elements("Mesh"))
            {
                bool selected = pick(mesh);
                mesh.SetAttribute("selected", selected ? "1" : "0");
                count += selected ? 1 : 0;
            }
            Save();
            return count;
        }

        /// <summary>
        /// Starts the report viewer on the exporter's log, as the DCC does after an export.
        /// </summary>
        static int ShowReport(int exitCode, string logPath, string sceneFile, string id)
        {
            string viewer = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "HomeReport.exe");
            string arguments = string.Format("\"-name=Export Report\" -success={0} \"-scenename={1}\" -dcc={2} \"-reportFile={3}\"",
                exitCode == 0 ? 0 : 1, sceneFile, id, logPath);
            Process.Start(viewer, arguments);
            return 1;
        }
    }
}
