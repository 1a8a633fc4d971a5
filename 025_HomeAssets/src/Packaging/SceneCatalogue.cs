/*
 * Adds one scene asset to the catalogue by making its full path relative to the resource root and
 * creating a node from it; errors are reported rather than thrown.
 */
using System;
using System.IO;

using Object = Home.Object.IObjectDef;
using Home.Model;

namespace Home.Assets.Packaging
{
  using Scene;
  using Object;
  using Core;
  using Model.Load;

  
  // рассчёт пакета для сцен, включая объекты из которых есть ссылки
  public class SceneCatalogue : AssetCatalogue
  {
    
    public SceneCatalogue(string path, string buildDir)
      : base(path, buildDir)
    {
    }

    public override void Find()
    {
      // For example, root "/res" and full path "/res/scenes/a.scene" give "scenes/a.scene".
      string relpath = FullPath.Substring(m_resourceRoot.Length).TrimStart(new char[] { '/' });
      try
      {
        AddNode(AssetNode.Create(relpath, m_resourceRoot, false));
      }
      catch (Exception ex)
      {
        // Only the file name is reported, and Find does not rethrow.
        Error(string.Format("Adding {0} : {1}", Path.GetFileName(relpath), ex.Message));
      }
    }

  }

}
