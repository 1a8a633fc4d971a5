using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Home.Scripting.Validation;

namespace Home.Scripting.Parser
{
  #region Documentation Parser

  /// <summary>
  /// Entry point: loads each assembly path and hands it to an AssemblyParser, sharing one validator
  /// across all of them.
  /// </summary>
  public class DocumentationParser
  {
    #region Member variables
    /// <summary>
    /// Store the file paths for the assemblies we are parsing.
    /// </summary>
    private string[] m_assemblyPaths;

    #endregion

    #region Constructors
    /// <summary>
    /// Instantiate the documentation parser with an array of absolute file paths to assemblies
    /// </summary>
    public DocumentationParser(string[] assemblyPaths)
    {
      m_assemblyPaths = assemblyPaths;
    }
    #endregion

    /// <summary>
    /// Parse the assemblies, parses LANVALIO specific attributes attached to methods
    /// constructors and fields and builds a data representation which can be consumed
    /// by formatting classes.
    /// </summary>
    /// <returns>Returns one <see cref="Home.Scripting.Data.AssemblyData"/> object per loaded assembly</returns>
    public Data.AssemblyData[] Parse(DocumentationValidator documentationValidator)
    {
      var assemblyData = new List<Data.AssemblyData>();
      foreach ( var assemblyPath in m_assemblyPaths)
      {
          // Assembly.LoadFrom throws on a missing or invalid file rather than returning null, so
          // one bad path aborts the whole parse.
          var assembly = Assembly.LoadFrom(assemblyPath);
          if(assembly != null)
          {
            var assemblyParser = new AssemblyParser(assembly);
            var data = assemblyParser.Parse(documentationValidator);
            assemblyData.Add(data);
          }
      }
      // Results follow the order of m_assemblyPaths; an empty path array yields an empty array.
      return assemblyData.ToArray();
    }
  }
  #endregion
}
