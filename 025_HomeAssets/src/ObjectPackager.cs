/*
 * Packages one object. The constructor finds the object's UUID in the input path, points the input
 * at that object's .oxml file in the same folder, and makes sure the shared ObjectManager exists.
 * FindAssets builds the asset list from the object definition's local resources and from its
 * object, resources and localisation files. HandleNonBarAssets copies the catalogue entry file
 * into the archive folder and adds it to the manifest, and to the zip when one is given.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

using Home.Core;
using Home.Object;
using Home.Object.ObjectCatalogue;

namespace Home.Assets
{
  public class ObjectPackager : AssetPackager
  {
    private string m_objectFolder = "";
	

		
    public ObjectPackager(string infile, string resourceRoot, string schemaFolder)
      : base(infile, resourceRoot)
    {
      m_objectFolder = System.IO.Path.GetDirectoryName(infile);

      // The object manager is created once, rooted at build/objects under the resource root, and
      // reused by later packagers.
      if (ObjectManager.Instance == null)
      {
        ObjectManager.Create(Path.Combine(resourceRoot, "build/objects"), resourceRoot, schemaFolder);
      }

      // The UUID read from the path becomes the input file name, so m_InPath is the object folder
      // plus <uuid>.oxml whichever file was passed in.
      Uuid uuid = ObjectManager.GetUuidFromObjectUri(new Uri(infile));

      this.m_InPath = Path.Combine(m_objectFolder, uuid.ToString() + ".oxml");

      string objectFolder = System.IO.Path.GetDirectoryName(infile);
      m_DescriptionFile = System.IO.Path.Combine(objectFolder, "object.odc");
    }

    public override void FindAssets()
    {
      m_Assets.Clear();

      Uri inUri = new Uri(this.m_InPath);

      Uuid uuid = ObjectManager.GetUuidFromObjectUri(inUri);

      IObjectDef currentObjDef = ObjectManager.Instance.GetObject(uuid);

      // An object the manager does not know leaves the asset list empty.
      if (currentObjDef == null)
      {
        return;
      }

      string inGamePath = System.IO.Path.Combine("Objects", uuid.ToString());
      // Set when the object has a clothing component, and passed to every resource asset created
      // below.
      bool clothing = currentObjDef.GetComponent("clothing") != null ? true : false;

      foreach (ObjectLocalResource myres in currentObjDef.LocalResources)
      {
        // Each override file is taken from the build folder under the resource root and shares its
        // resource's protection flag.
        if (myres.HasOverrides)
        {
          foreach (ResourceOverride ovr in myres.Overrides)
          {
            string path = System.IO.Path.Combine(System.IO.Path.Combine(this.Options.ResourceRoot, "build"), ovr.Filename);
            Asset asset = AssetFactory.Instance.Create(PathUtils.Simplify(path), inGamePath, this, Options.ResourceRoot, myres.Protected, clothing);
            m_Assets.Add(asset);
          }
        }

        // A resource with an empty File contributes only its overrides.
        if (myres.File != "")
        {
          Asset newAsset = AssetFactory.Instance.Create(PathUtils.Simplify(myres.FullFilePath), inGamePath, this, Options.ResourceRoot, myres.Protected, clothing);
          m_Assets.Add(newAsset);
        }
      }
			
      {
        // The object, resources and localisation files are always added, unprotected, whether or
        // not the object has local resources.
        string[] filesToAdd = { Path.Combine(m_objectFolder, ObjectManager.ObjectFilename),
                                Path.Combine(m_objectFolder, ObjectManager.ResourcesFilename),
                                Path.Combine(m_objectFolder, ObjectManager.LocalisationFilename) };

        foreach (string file in filesToAdd)
        {
					
          {
            Asset asset = AssetFactory.Instance.Create(file, this, Options.ResourceRoot, false);
            m_Assets.Add(asset);
          }
        }
      }
    }

    public override void HandleNonBarAssets(string archiveDir, Manifest manifest, ZipFile zip)
    {
      // Add object catalogue entry file
      string catEntryPath = Path.Combine(m_objectFolder, Manager.CatalogueEntryFilename);

      string copyDest = Path.Combine(archiveDir, Path.GetFileName(catEntryPath));

      File.Copy(catEntryPath, copyDest, true);
      // Clearing the attributes on the copy keeps a read-only source from leaving a read-only file
      // in the archive folder.
      File.SetAttributes(copyDest, FileAttributes.Normal);

      manifest.AddNonBarEntry(copyDest, archiveDir);

      if (zip != null)
      {
        // The zip entry is read from the original file and sits at the zip root under its file
        // name.
        zip.Add(new FileDataSource(catEntryPath), Path.GetFileName(catEntryPath));
      }
    }
  }
}
