/*
 * Turns the enum definitions in the config into real .NET enum types at run time and registers
 * them by name. Import creates a dynamic assembly and module and reads each enum element with its
 * enum_literal children. It emits one public int-based enum per definition and stores the created
 * type under the enum's name, where the register and event registries look it up.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class RepertoireEnums
    {
        /// <summary>
        /// Keep a record of all types default constructors so we can dynamically create them whenever
        /// we need to instance them at run-time (Probably for the UI)
        /// </summary>
        private Dictionary<string, System.Type> m_registered;
        public RepertoireEnums()
        {
            m_registered = new Dictionary<string, System.Type>();
        }

        public Dictionary<string, System.Type> Registered
        {
            get { return m_registered; }
            set { m_registered = value; }
        }

        /// <summary>
        /// Each literal takes its position as its value: literals "A", "B", "C" become A = 0, B = 1
        /// and C = 2, so reordering literals in the config changes their numbers. An enum with no
        /// literals is still created, but empty.
        /// </summary>
        private System.Type CreateEnum(System.Reflection.Emit.ModuleBuilder moduleBuilder, string name, List<string> literals)
        {
            System.Reflection.Emit.EnumBuilder enumBuilder = moduleBuilder.DefineEnum(name, System.Reflection.TypeAttributes.Public, typeof(int));
            
            int literalIndex = 0;
            for (; literalIndex < literals.Count; ++literalIndex)
            {
                enumBuilder.DefineLiteral(literals[literalIndex], literalIndex);
            }

            return enumBuilder.CreateType();
        }

        public void Import(XmlNode node)
        {
            // Define Enum Builder
            AppDomain assemblyDomain = AppDomain.CurrentDomain;
            // Each Import call defines a new dynamic assembly in the current application domain,
            // and types from an earlier call stay loaded.
            System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName("RepertoireEnums");
            System.Reflection.Emit.AssemblyBuilder assemblyBuilder = assemblyDomain.DefineDynamicAssembly(assemblyName, System.Reflection.Emit.AssemblyBuilderAccess.RunAndSave);
            System.Reflection.Emit.ModuleBuilder enumBuilder = assemblyBuilder.DefineDynamicModule(assemblyName.Name, assemblyName.Name + ".dll");

            // A config without an enums element leaves the registry unchanged.
            XmlNode enumsParentNode = XmlHelper.GetChildNode(node, "enums");
            if (enumsParentNode != null)
            {
                List<XmlNode> enumNodes = XmlHelper.GetChildNodes(enumsParentNode, "enum");
                foreach(XmlNode enumNode in enumNodes)
                {
                    // Get enum name
                    XmlAttribute enumNameAttribute = enumNode.Attributes["name"];
                    if (enumNameAttribute == null)
                    {
                        throw new Exception("Failed to import enum, expected name attribute");
                    }
                    string enumName = enumNameAttribute.Value;

                    // Gather enum literal definitions
                    List<XmlNode> enumLiteralNodes = XmlHelper.GetChildNodes(enumNode, "enum_literal");;
                    List<string> enumLiterals = new List<string>();
                    foreach(XmlNode enumLiteralNode in enumLiteralNodes)
                    {
                        // Get enum literal definition name
                        enumNameAttribute = enumLiteralNode.Attributes["name"];
                        // A literal without a name attribute throws and stops the import, while
                        // enums already created stay registered.
                        if (enumNameAttribute == null)
                        {
                            throw new Exception("Failed to import enum literal, expected name attribute");
                        }
                        enumLiterals.Add(enumNameAttribute.Value);
                    }

                    // Create enum at runtime
                    m_registered[enumName] = CreateEnum(enumBuilder, enumName, enumLiterals);
                }
            }
        }
    }
}
