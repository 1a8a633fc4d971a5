/*
 * Reads and edits the register data held in an object definition. The data is found along the
 * path: the component under the repertoire key, then the bag under the animation-registers key,
 * then one list per register kind (string, bool, number, integer). GetObjectList walks that path.
 * GetRegisterFromObject searches the four lists by name, and RemoveRegister deletes the match from
 * its parent list. Import wraps every bag in the typed register class for its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class ObjectDefinedRegisterHelper
    {
        /// <summary>
        /// Does nothing when the definition is null, the name is null or empty, no register has
        /// that name, or the found bag's parent is not an ObjectList.
        /// </summary>
        public static void RemoveRegister(Object.IObjectDef objectDef, string registerName)
        {
            // need to remove the register from the data
            if (objectDef != null && !string.IsNullOrEmpty(registerName))
            {
                Object.ObjectBag register = GetRegisterFromObject(objectDef, registerName);
                if (register != null && register.Parent != null && register.Parent != null)
                {
                    if (register.Parent is Object.ObjectList)
                    {
                        Object.ObjectList list = register.Parent as Object.ObjectList;
                        list.Remove(register);
                    }
                }
            }
        }

        /// <summary>
        /// Removes by the register's Name, through the string overload.
        /// </summary>
        public static void RemoveRegister(Object.IObjectDef objectDef, ConfigDefinedRegister register)
        {
            if (objectDef != null && register != null)
            {
                RemoveRegister(objectDef, register.Name);
            }
        }

        public static void UpdateRegister(Object.IObjectDef objectDef, string registerName, ConfigDefinedRegister register)
        {
            if (objectDef != null && !string.IsNullOrEmpty(registerName))
            {
            }
        }

        /// <summary>
        /// Returns null when the definition, the component or the registers bag is missing.
        /// Otherwise the entry under identifier is cast to ObjectList, so a non-list value there
        /// throws InvalidCastException.
        /// </summary>
        public static Object.ObjectList GetObjectList(Object.IObjectDef objectDef, string identifier)
        {
            if (objectDef != null)
            {
                Object.ObjectComponent comp = objectDef.GetComponent(RepertoireRegisterSchemaNames.s_repertoireKey);
                if (comp != null)
                {
                    Object.ObjectBag data = (Object.ObjectBag)comp.GetData(RepertoireRegisterSchemaNames.s_animRegistersKey);
                    if (data != null)
                    {
                        return (Object.ObjectList)data[identifier];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists are searched in the order string, bool, number, integer, and the first bag whose
        /// name matches exactly, case-sensitively, is returned. If the string list is missing, the
        /// result is null without searching the others.
        /// </summary>
        public static Object.ObjectBag GetRegisterFromObject(Object.IObjectDef objectDef, string name)
        {
            // get the object registers. Only the top level registers
            // can be altered via the repertoire editor. Combinations
            // of bools etc are created by the manual editing of the xml.
            if (objectDef != null)
            {
                Object.ObjectList stringRegisters = GetObjectList(objectDef, RepertoireRegisterSchemaNames.s_stringRegistersKey);
                if (stringRegisters == null)
                {
                    return null;
                }
                foreach (Object.ObjectBag data in stringRegisters)
                {
                    string regName = Convert.ToString(data[RepertoireRegisterSchemaNames.s_nameKey]);
                    if (name == regName)
                    {
                        return data;
                    }
                }

                // now check the bool registers
                Object.ObjectList boolRegisters = GetObjectList(objectDef, RepertoireRegisterSchemaNames.s_boolRegistersKey);
                foreach (Object.ObjectBag data in boolRegisters)
                {
                    string regName = Convert.ToString(data[RepertoireRegisterSchemaNames.s_nameKey]);
                    if (name == regName)
                    {
                        return data;
                    }
                }

                // now check the number registers
                Object.ObjectList numberRegisters = GetObjectList(objectDef, RepertoireRegisterSchemaNames.s_numberRegistersKey);
                foreach (Object.ObjectBag data in numberRegisters)
                {
                    string regName = Convert.ToString(data[RepertoireRegisterSchemaNames.s_nameKey]);
                    if (name == regName)
                    {
                        return data;
                    }
                }

                // now check the int registers
                Object.ObjectList intRegisters = GetObjectList(objectDef, RepertoireRegisterSchemaNames.s_integerRegistersKey);
                foreach (Object.ObjectBag data in intRegisters)
                {
                    string regName = Convert.ToString(data[RepertoireRegisterSchemaNames.s_nameKey]);
                    if (name == regName)
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty dictionary when the definition, component or registers bag is missing.
        /// Entries are set through the indexer, so a later register with the same name replaces an
        /// earlier one. For example, a string register and an integer register both named "speed"
        /// leave only the integer one, since the integer list is read last.
        /// </summary>
        public static Dictionary<string, IRegister> Import(Object.IObjectDef objectDef)
        {
            // no controls, so just put the repertoire data into a dictionary
            Dictionary<string, IRegister> dictionary = new Dictionary<string, IRegister>();
            if (objectDef != null)
            {
                Object.ObjectComponent component = objectDef.GetComponent(RepertoireRegisterSchemaNames.s_repertoireKey);
                if (component != null)
                {
                    Object.ObjectBag data = (Object.ObjectBag)component.GetData(RepertoireRegisterSchemaNames.s_animRegistersKey);
                    if (data != null)
                    {
                        Object.ObjectList strRegs = (Object.ObjectList)data[RepertoireRegisterSchemaNames.s_stringRegistersKey];
                        foreach (Object.ObjectBag bag in strRegs)
                        {
                            StringObjectDefinedRegister reg = new StringObjectDefinedRegister(objectDef, bag);
                            dictionary[reg.Name] = reg;
                        }

                        Object.ObjectList boolRegs = (Object.ObjectList)data[RepertoireRegisterSchemaNames.s_boolRegistersKey];
                        foreach (Object.ObjectBag bag in boolRegs)
                        {
                            BooleanObjectDefinedRegister reg = new BooleanObjectDefinedRegister(objectDef, bag);
                            dictionary[reg.Name] = reg;
                        }

                        Object.ObjectList numberRegs = (Object.ObjectList)data[RepertoireRegisterSchemaNames.s_numberRegistersKey];
                        foreach (Object.ObjectBag bag in numberRegs)
                        {
                            NumberObjectDefinedRegister reg = new NumberObjectDefinedRegister(objectDef, bag);
                            dictionary[reg.Name] = reg;
                        }

                        Object.ObjectList intRegs = (Object.ObjectList)data[RepertoireRegisterSchemaNames.s_integerRegistersKey];
                        foreach (Object.ObjectBag bag in intRegs)
                        {
                            IntegerObjectDefinedRegister reg = new IntegerObjectDefinedRegister(objectDef, bag);
                            dictionary[reg.Name] = reg;
                        }
                    }
                }
            }
            return dictionary;
        }
    }
}
