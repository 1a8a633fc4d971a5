/*
 * Holds one resource reference as a stored relative path plus its resource type.
 */
using Home.Core;

namespace DccValidationLib.Validations
{
  public class PathAndContext
  {
    private string m_relPath;
    private ResourceType m_context;

    public string RelPath
    {
      get { return m_relPath; }
      set { m_relPath = value; }
    }

    public string AbsPath
    {
      get { return PathUtils.GetWorkingPath(m_relPath); }
      // Setting AbsPath stores the storable relative form, and reading it converts back.
      set { m_relPath = PathUtils.GetStorablePath(value); }
    }

    public ResourceType Context
    {
      get { return m_context; }
      set { m_context = value; }
    }
  }
}
