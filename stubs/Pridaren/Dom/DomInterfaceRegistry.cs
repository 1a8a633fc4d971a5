// Stand-in for the outside Pridaren framework: DomInterfaceRegistry, which maps schema types to adapter classes and binds their schema fields by reflection. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace Pridaren.Dom
{
    /// <summary>
    /// Holds which DomObjectInterface classes apply to which complex types.
    /// </summary>
    public static class DomInterfaceRegistry
    {
        private static Dictionary<DomComplexType, List<Type>> s_implementations = new Dictionary<DomComplexType, List<Type>>();

        /// <summary>
        /// Registers T for the type named by its [DomComplexType] field.
        /// </summary>
        public static void RegisterInterface<T>() where T : DomObjectInterface
        {
            BindFields(typeof(T));
            DomComplexType type = FindOwnType(typeof(T));
            if (type == null)
            {
                throw new InvalidOperationException(typeof(T).Name + " names no loaded schema type");
            }
            RegisterInterface<T>(type);
        }

        public static void RegisterInterface<T>(DomComplexType type) where T : DomObjectInterface
        {
            RegisterInterface(typeof(T), type);
        }

        public static void RegisterInterface(Type implementation, DomComplexType type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type", implementation.Name + " registered for no type");
            }
            BindFields(implementation);
            List<Type> list;
            if (!s_implementations.TryGetValue(type, out list))
            {
                list = new List<Type>();
                s_implementations.Add(type, list);
            }
            if (!list.Contains(implementation))
            {
                list.Add(implementation);
            }
        }

        /// <summary>
        /// Every registered interface of the object that is a T.
        /// </summary>
        public static IEnumerable<T> CreateInterfaces<T>(DomObject domObject) where T : class
        {
            return domObject.CreateInterfaces<T>();
        }

        /// <summary>
        /// The classes registered for the type and its base types, nearest first.
        /// </summary>
        public static IEnumerable<Type> GetImplementations(DomComplexType type)
        {
            List<Type> result = new List<Type>();
            for (DomComplexType current = type; current != null; current = current.BaseType)
            {
                AddImplementations(current, result);
            }
            AddImplementations(DomComplexType.BaseOfAllTypes, result);
            return result;
        }

        private static void AddImplementations(DomComplexType type, List<Type> result)
        {
            List<Type> list;
            if (s_implementations.TryGetValue(type, out list))
            {
                foreach (Type implementation in list)
                {
                    if (!result.Contains(implementation))
                    {
                        result.Add(implementation);
                    }
                }
            }
        }

        private static DomComplexType FindOwnType(Type implementation)
        {
            for (Type current = implementation; current != null && current != typeof(DomObjectInterface); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.FieldType == typeof(DomComplexType) && field.IsDefined(typeof(DomComplexTypeAttribute), false))
                    {
                        return (DomComplexType)field.GetValue(null);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the static fields of the class marked with [DomComplexType], [DomMetaAttribute]
        /// and [DomMetaElement] from the loaded schemas; ns limits it to one namespace.
        /// </summary>
        internal static void BindFields(Type type, string ns = null)
        {
            FieldInfo[] fields;
            try
            {
                fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            }
            catch (Exception)
            {
                return;
            }
            foreach (FieldInfo field in fields)
            {
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }
                foreach (object attribute in field.GetCustomAttributes(false))
                {
                    DomComplexTypeAttribute typeAttribute = attribute as DomComplexTypeAttribute;
                    if (typeAttribute != null && (ns == null || ns == typeAttribute.Namespace))
                    {
                        DomComplexType complexType = DomSchemaRegistry.GetComplexType(new XmlQualifiedName(typeAttribute.Name, typeAttribute.Namespace));
                        if (complexType == null && typeAttribute.Mandatory && ns != null)
                        {
                            throw new InvalidOperationException(string.Format("Schema type {0} of {1} not found", typeAttribute.Name, type.Name));
                        }
                        if (complexType != null)
                        {
                            field.SetValue(null, complexType);
                        }
                    }
                    DomMetaAttributeAttribute metaAttribute = attribute as DomMetaAttributeAttribute;
                    if (metaAttribute != null && (ns == null || ns == metaAttribute.Namespace))
                    {
                        DomComplexType owner = DomSchemaRegistry.GetComplexType(new XmlQualifiedName(metaAttribute.TypeName, metaAttribute.Namespace));
                        DomMetaAttribute value = owner == null ? null : owner.GetAttribute(metaAttribute.Name);
                        if (value != null)
                        {
                            field.SetValue(null, value);
                        }
                    }
                    DomMetaElementAttribute metaElement = attribute as DomMetaElementAttribute;
                    if (metaElement != null && (ns == null || ns == metaElement.Namespace))
                    {
                        DomComplexType owner = DomSchemaRegistry.GetComplexType(new XmlQualifiedName(metaElement.TypeName, metaElement.Namespace));
                        DomMetaElement value = owner == null ? null : owner.GetChild(metaElement.Name);
                        if (value != null)
                        {
                            field.SetValue(null, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds the marked fields of every class of the loaded assemblies for a namespace just loaded.
        /// </summary>
        internal static void BindAll(string ns)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                BindAssembly(assembly, ns);
            }
        }

        internal static void BindAssembly(Assembly assembly, string ns)
        {
            if (assembly.IsDynamic || assembly.GlobalAssemblyCache)
            {
                return;
            }
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            catch (Exception)
            {
                return;
            }
            foreach (Type type in types)
            {
                if (type != null)
                {
                    BindFields(type, ns);
                }
            }
        }
    }
}
