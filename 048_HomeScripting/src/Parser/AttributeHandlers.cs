/*
 * Declares handler signatures that apply one attribute to collected data for an assembly,
 * parameter, property or type.
 */
using System;

using Home.Core;
using Home.Scripting.Attributes;
using Home.Scripting.Data;
using Home.Scripting.Documentation;
using Home.Scripting.Documentation.Data;

namespace Home.Scripting.Parser
{
    public delegate void AssemblyAttributeHandler(Attribute attribute, AssemblyData assemblyData);
    /// <summary>
    /// Only this handler takes its data by ref, so an assignment inside reaches the caller's
    /// variable.
    /// </summary>
    public delegate void ParameterAttributeHandler(Attribute attribute, ref ParameterData parameterData);
    public delegate void PropertyAttributeHandler(Attribute attribute, PropertyData propertyData);
    public delegate void TypeAttributeHandler(Attribute attribute, TypeData typeData);
}
