/*
 * Collects the assets of one scene for packaging. FindAssets reads the scene XML and adds, in
 * order, every asset element that has a source, an .ocean file with the scene's name if one
 * exists, the scene file itself, and each distinct particle effect file. If the scene has a script
 * node, it also adds the files listed in the package.xml beside the scene. While it walks the
 * nodes, it starts a fresh manifest and records the UUIDs of the games and scene objects the scene
 * depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using Home.Assets;
using Home.Core;
using Home.Scene;
using System.Xml;

namespace Home.Assets
{
  public class ScenePackager : AssetPackager
  {
    public ScenePackager(string sourceScene, string resourceRoot)
      : base(sourceScene, resourceRoot)
    {
      string sceneFile = Path.GetFileName(sourceScene);
		  string sceneFolder = Path.GetDirectoryName(sourceScene);
		  // The description file sits beside the scene with an .sdc extension, e.g.
		  // C:\res\build\town.scene gives C:\res\build\town.sdc.
		  m_DescriptionFile = Path.ChangeExtension(sourceScene, ".sdc");
    }

    public override void FindAssets()
    {
      // Clearing first means that repeated calls rebuild the list rather than append to it.
      m_Assets.Clear();

      XmlDocument sceneDoc = new XmlDocument();
      sceneDoc.Load(m_InPath);

      XmlNodeList assets = XmlHelper.GetAllAssets(sceneDoc);

      foreach (XmlElement assetsElement in assets)
      {
        XmlAttribute source = (XmlAttribute)assetsElement.Attributes.GetNamedItem("source");
        XmlAttribute protectedAttribute = (XmlAttribute)assetsElement.Attributes.GetNamedItem("protected");
                
        if (source != null)
        {
          // The value is lowered before the resource_root token is replaced by the resource root,
          // so the token matches in any case; the result is parsed as a URI, and its local path is
          // turned into a Windows path.
          string sourceXmlPath = source.Value.ToLower().Replace("resource_root", Options.ResourceRoot);
          Uri srcUri = new Uri(sourceXmlPath);
          string sourcePath = PathUtils.ToWindowsPath(srcUri.LocalPath);

          bool protectable = false;
  
          if (protectedAttribute != null)
          {
            // Only the text true, in any case, marks the asset protected; a missing or other value
            // leaves it unprotected.
            if (protectedAttribute.Value.ToLower() == "true")
            {
              protectable = true;
            }
          }

          Asset asset = AssetFactory.Instance.Create(sourcePath, this, Options.ResourceRoot, protectable, false);
          m_Assets.Add(asset);
        }
      }
			
      {
        string oceanPath = Path.ChangeExtension(m_InPath, ".ocean");
        if (File.Exists(oceanPath))
        {
          Asset oceanAsset = AssetFactory.Instance.Create(oceanPath, this, Options.ResourceRoot, false);
          m_Assets.Add(oceanAsset);
        }
      }
			
      m_Assets.Add(AssetFactory.Instance.Create(m_InPath, this, Options.ResourceRoot, false));

      IList<XmlNode> allNodes = XmlHelper.GetAllNodes(sceneDoc);
      bool isScripted = false;

      {
        List<string> pafPaths = new List<string>();

        // Each call replaces the manifest, which is keyed by the scene's path relative to the
        // build folder.
        m_manifest = new Manifest(Utils.GetBuildRelativePath(m_InPath, this.Options.ResourceRoot));
        m_manifest.ResourceRoot = this.Options.ResourceRoot;

        foreach (XmlNode dependentNode in allNodes)
        {
          // Each node from GetAllNodes is read as carrying an xsi:type attribute, and its value
          // decides what the node contributes.
          string xsiType = dependentNode.Attributes["xsi:type"].Value;

          if (xsiType == "luaGameType")
          {
            XmlAttribute gameAttribute = dependentNode.Attributes["game"];
            if (gameAttribute != null)
            {
              // UUID strings that fail validation are dropped by AddDependentObject without
              // notice.
              m_manifest.AddDependentObject(gameAttribute.Value);
            }
          }
          else if (xsiType == "arcadeGameType")
          {
            XmlAttribute gameAttribute = dependentNode.Attributes["game"];
            if (gameAttribute != null)
            {
              m_manifest.AddDependentObject(gameAttribute.Value);
            }
          }
          else if (xsiType == "sceneObjectType")
          {
            XmlAttribute uuidAttribute = dependentNode.Attributes["uuid"];
            if (uuidAttribute != null)
            {
              m_manifest.AddDependentObject(uuidAttribute.Value);
            }
          }
          else if (xsiType == "scriptType")
          {            
            isScripted = true;
          }
          else if (xsiType == "ATGParticleEffectType")
          {
            // Collect all elements of pafs
            string pafFile = null;
            if (dependentNode.Attributes["efx_filename"] != null)
            {
              pafFile = dependentNode.Attributes["efx_filename"].Value;
            }

            if (pafFile != null)
            {
              string fullpath = string.Format("{0}\\build\\{1}", Options.ResourceRoot, pafFile);

              // An effect used by several nodes is added only once; the check compares the full
              // path strings exactly.
              if (!pafPaths.Contains(fullpath))
              {                
                Asset asset = AssetFactory.Instance.Create(fullpath, this, Options.ResourceRoot, false);
                m_Assets.Add(asset);

                pafPaths.Add(fullpath);
              }
            }
          }

        } // foreach

        // A single script node anywhere in the scene is enough to pull in the contents of
        // package.xml.
        if (isScripted)
        {
          // scripts are entered into the archive using package.xml in the same folder as the scene file
          {
            string packageXMLPath = Path.GetDirectoryName(m_InPath) + "\\" + "package.xml";
            // Without a package.xml beside the scene, nothing extra is added, even for a scripted
            // scene.
            if (File.Exists(packageXMLPath))
            {
              List<string> assetList = ScriptedScenePackager.GetAssetList(packageXMLPath);

              foreach (string assetRelativePath in assetList)
              {
                // Listed paths are resolved against the scene's folder, and package.xml itself is
                // added after them.
                string assetPath = Path.GetDirectoryName(m_InPath) + "\\" + 
                                   assetRelativePath;

                Asset asset = AssetFactory.Instance.Create(assetPath, this, Options.ResourceRoot, false);
                m_Assets.Add(asset);
              }

              m_Assets.Add(AssetFactory.Instance.Create(packageXMLPath, this, Options.ResourceRoot, false));
            }
          }
        }
      }
    }
  }
}
