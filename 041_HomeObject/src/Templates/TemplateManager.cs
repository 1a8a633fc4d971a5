using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Tar;
using Home.Core;
using Home.Object.Templates.Exceptions;

namespace Home.Object.Templates
{
	public static class TemplateManager
	{
		/// <summary>
		/// Checks to see if the object requires and update based on a new Template version available.
		/// </summary>
		/// <returns>
		/// True if an update is required
		/// </returns>
		public static bool RequiresUpdate(IObjectDef objectToCheck)
		{
			// no template update required if object created from latest template
			if (IsLatestVersion(objectToCheck))
			{
				return false;
			}

		  // no template update required if there is not new template to update too
		  Template template = GetTemplate(objectToCheck);
			if (template == null)
			{
				return false;
			}
			
			// no template update required if no locked items exist in the current template
			return template.HasLockedItems();            
		}
		
    /// <summary>
		/// Updates an object with new resources from a new version of its template.
		/// </summary>
		public static bool UpdateObjectFromTemplate(IObjectDef objectToUpdate)
		{
			// does it need updating?
			if (!RequiresUpdate(objectToUpdate))
			{
				return false;
			}
			
			// get the template
			Template template = GetTemplate(objectToUpdate);
			if (template == null)
			{
				return false;
			}
			
			// ok, we need to compare objects rather than just install, so
			// create a new object from the fresh new version of the template
			string templateObjectName = "TemplateComparisonOldObject_" + Path.GetRandomFileName();
      // The temporary object is built from the new template version so that component values and
      // resource settings can be read from a freshly generated copy. The object is created before
      // the try, so if creation itself throws, no cleanup runs.
      IObjectDef templateObject = TemplateUtils.CreateTempTemplateObject(template, templateObjectName);
      
			try
			{         
				// we need to update resources before components as some components this
				// object may have been built by design tools can check for valid resources	
        UpdateResources(objectToUpdate, template, templateObject);

        // add any component lock items that have been added in the updated template
        AddNewComponents(objectToUpdate, template, templateObject);
      }
      finally
      {
        // always delete the temporary object
        TemplateUtils.DeleteTempTemplateObject(template, templateObjectName, templateObject);
      }

      //everything was updated so set the template version
      ObjectComponent header = objectToUpdate.GetComponent("header");
      // The version is written only after both update steps succeed. An exception in either step
      // leaves the old version in place.
      if (header != null)
      {
        // Setting template_version to the template's version makes IsLatestVersion return true
        // afterwards, so the same update is not applied twice.
        header.SetValue("template_version", template.TemplateVersion, true);
      }

      return true;
		}
		
		/// <summary>
		/// Retrieves the template of the given object
		/// </summary>
		public static Template GetTemplate(IObjectDef objectDef)
		{
			if (!objectDef.CreatedFromTemplate())
			{
				return null;
			}

			ObjectComponent header = objectDef.GetComponent("header");
			// Assumes a template-created object always has a header component; a missing header
			// throws here.
			object templateData = header.GetData("template");

			if (templateData == null)
			{
				return null;
			}
			
			string templateName = templateData.ToString();
			Template template = GetTemplate(templateName);

			return template;
		}

		/// <summary>
		/// Retrieves the named template. m_templates won't contain any templates if LoadTemplates
		/// hasn't been called. In that case we'll lazily load it here.
		/// </summary>
		/// <param name="templateName"></param>
		/// <returns></returns>
		public static Template GetTemplate(string templateName)
		{
      if (string.IsNullOrEmpty(templateName))
      {
        return null;
      }
      
			// Lazy load on first use. LoadTemplates may throw TemplateLoadException after loading
			// the readable templates, so m_templates is already set when it throws.
			if (m_templates == null)
			{
				try
				{
					LoadTemplates();
				}
				catch (TemplateLoadException)
				{
					// the readable templates are already registered; unreadable files are skipped here
				}
			}

			if (m_templates.ContainsKey(templateName))
			{
				return m_templates[templateName];
			}

			return null;
		}
	  
		/// <summary>
		/// Gets an array of all the currently loaded templates
		/// </summary>
		public static Template[] GetLoadedTemplates()
		{
			// Unlike GetTemplate, this does not lazy-load, so it throws if LoadTemplates has never
			// run.
			List<Template> templates = new List<Template>(m_templates.Count);
			
			foreach (string name in m_templates.Keys)
			{
				Template template = m_templates[name];
				templates.Add(template);
			}
			
			return templates.ToArray();
		}

		/// <summary>
		/// Gets an array of all the currently loaded templates of the specified category
		/// </summary>
		public static Template[] GetLoadedTemplates(string category)
		{
			List<Template> templates = new List<Template>(m_templates.Count);
			
			foreach (string name in m_templates.Keys)
			{
				Template template = m_templates[name];
				
				if (template.HasCategory(category))
				{
					templates.Add(template);
				}
			}
			
			return templates.ToArray();
		}
		
    /// <summary>
    /// Creates a new object of a specified template.
    /// </summary>
    /// <param name="templateName">The template name to create the object from</param>
    /// <param name="objectName">The name of the new object.</param>
    /// <param name="objectDescription">The description for the object</param>
    /// <param name="resourcesDestination">Where to copy resources to, includes the folder appended to the project directory NOT if the template requires that new folder too</param>
    /// <param name="excludeIntermediateFiles">whether or not to exclude the intermediate files from the template or include them in the resources folder</param>
    /// <returns>The new object.</returns>
    public static IObjectDef CreateObjectFromTemplate(string templateName, string objectName, string objectDescription, string objectResourceFolder, string resourcesDestination, bool excludeIntermediateFiles)
		{
      // get the template
		  Template template = GetTemplate(templateName);
      if (template == null)
      {
        string error = string.Format("Failed to create object from template '{0}': Could not find template", templateName);
        throw new Exception(error);
      }

      return CreateObjectFromTemplate(template, objectName, objectDescription, objectResourceFolder, resourcesDestination, excludeIntermediateFiles);
    }
    
    /// <summary>
    /// Creates a new object of a specified template.
    /// </summary>
    /// <param name="objectName">The name of the new object.</param>
    /// <param name="objectDescription">The description for the object</param>
    /// <param name="resourcesDestination">Where to copy resources to, includes the folder appended to the project directory NOT if the template requires that new folder too</param>
    /// <param name="excludeIntermediateFiles">whether or not to exclude the intermediate files from the template or include them in the resources folder</param>
    /// <returns>The new object.</returns>
    public static IObjectDef CreateObjectFromTemplate(Template template, string objectName, string objectDescription, string objectResourceFolder, string resourcesDestination, bool excludeIntermediateFiles)
    {
      // Create the new object
      IObjectDef newObject = ObjectManager.Instance.CreateObject();
      try
      {
        newObject.Write();
      }
      catch (Exception e)
      {
        string error = string.Format("Failed to create object from template '{0}': {1}", template.Name, e.Message);
        throw new Exception(error);
      }

      // We need info from the object before it's closed
      Uuid uuid = newObject.Uuid;
      string objectDirectory = Path.Combine(ObjectManager.ObjectFolder, newObject.Uri.LocalPath);
      string thumbnailDirectory = Path.Combine("thumbnails", resourcesDestination);
      thumbnailDirectory = Path.Combine(ObjectManager.BuildFolder, thumbnailDirectory);
      // Uuid and paths are captured before Close because the object is reloaded from disk after
      // the template files overwrite it.
      newObject.Close();

      //Copy object files
      if (template.ObjectFiles != null)
      {
        foreach (string objectFilePath in template.ObjectFiles)
        {
          CopyFileFromZip(template.Path, objectFilePath, objectDirectory);
        }
      }

      if (template.ResourceFiles != null)
      {
        CopyResourceFiles(template.ResourceFiles, template.Path, objectResourceFolder, excludeIntermediateFiles);
      }

      //Copy thumbnails
      if (template.ThumbnailFiles != null)
      {
        foreach (string thumbnailFile in template.ThumbnailFiles)
        {
          CopyFileFromZip(template.Path, thumbnailFile, thumbnailDirectory);
        }
      }

      // Reload object as it's been changed on disk
      ObjectManager.Instance.ClearCache(uuid);
      IObjectDef objectFromTemplate = ObjectManager.Instance.GetObject(uuid);

      // Update object
      ObjectManager.Instance.SetDefaultHeaderData(objectFromTemplate, objectName, objectDescription, true);
      // Resource paths from the template are relative. They are prefixed with resourcesDestination
      // here, and thumbnail paths are re-pointed at the copied thumbnail folder.
      UpdateResources(objectFromTemplate, resourcesDestination, template);
      UpdateThumbnails(objectFromTemplate, thumbnailDirectory);

      // Update header info
      ObjectComponent headerComponent = objectFromTemplate.GetComponent("header");
      headerComponent.SetValue("template", template.Name, true);
      headerComponent.SetValue("template_version", template.TemplateVersion, true);

      // Header values are set last so template and version survive SetDefaultHeaderData. Nothing
      // is persisted until this single write.
      objectFromTemplate.ForceWrite(true, true, true, true, true); //Save
      return objectFromTemplate;
    }

    public static string TemplateFolder
    {
      get
      {
        if (m_templateDirectory == null)
        {
          m_templateDirectory = Path.Combine(PathUtils.GetToolsRoot(), "templates");
        }
        return m_templateDirectory;
      }
    }
    
    public static string ResourceFolderNameMacro
    {
      get
      {
        return m_resourceFolderNameMacro;
      }
    }
    
    internal static void SetTemplateFolder(string templateFolder)
    {
      m_templateDirectory = templateFolder;
    }

    /// <summary>
    /// Checks whether the object was created from the latest version of its template.
    /// </summary>
    /// <param name="objectToCheck"></param>
    /// <returns></returns>
    private static bool IsLatestVersion(IObjectDef objectToCheck)
    {
      Template template = GetTemplate(objectToCheck);
      if (template == null)
      {
        // It wasn't created from a template, or the template wasn't found.
        return true;
      }

      // get the version of the template in terms of object version and new template version
      ObjectComponent header = objectToCheck.GetComponent("header");
      object templateVersion = header.GetData("template_version");
      if (templateVersion == null)
      {
        // no object template version yet defined, must have been created in an old version of the tool
        return true;
      }

      // System.Version needs two to four numeric parts. A value like "3" or "1.a" throws, so
      // stored versions must be of the form "1.2" or longer. For example, "1.10" compares greater
      // than "1.9".
      Version objectTemplateVersion = new Version(templateVersion.ToString());
      Version newTemplateVersion = new Version(template.TemplateVersion);
      if (newTemplateVersion > objectTemplateVersion)
      {
        // a new template is available
        return false;
      }
      
      // using the latest template version
      return true;      
    }

    
    private static void AddNewComponents(IObjectDef objectToUpdate, Template template, IObjectDef templateObject)
		{      
      // Now update component locking
			foreach ( LockedItem lockedItem in template.LockedItems )
			{        
				if ( lockedItem.Type == LockedItem.ItemType.Component )
				{
					// does the updated new object have this component?
					ObjectComponent templateComponent = templateObject.GetComponent(lockedItem.ItemName);
					if (templateComponent != null)
					{
            ObjectComponent updatedComponent = null;
						if (objectToUpdate.Components.ContainsKey(lockedItem.ItemName))
            {
              updatedComponent = objectToUpdate.GetComponent(lockedItem.ItemName);
            }
						else
            {
              // new object doesn't have this component, we need to create and add it
              updatedComponent = objectToUpdate.CreateComponent(lockedItem.ItemName);
              objectToUpdate.AddComponent(updatedComponent);
            }
            
            // we must now update all the component values for the newly created component
            List<string> componentDataKeyList = new List<string>(updatedComponent.GetData().Keys);
            foreach (string key in componentDataKeyList)
            {
              object data = templateComponent.GetData(key);
              // A null template value leaves the object's existing value unchanged.
              if (data != null)
              {
                updatedComponent.SetValue(key, data, true);
              }
            }
          }
				}
			}
		}
		/// <summary>
		/// Clears out all the old locked items of a template and replaces them with the newly obtained template resources
		/// only replaces the old values with the newly locked if it's really needed
		/// </summary>
		/// <param name="objectToUpdate">the object to update the old resource values</param>
		/// <param name="templateObject">used as a data temporary holder for new resource values not saved to disk</param>
		private static void UpdateResources(IObjectDef objectToUpdate, Template template, IObjectDef templateObject)
	  {
	    string readOnlyFiles = null;
	    foreach (TemplateResourceFile resourceFile in template.ResourceFiles)
      {
        // is this resource locked in the template?
			  if (!template.IsItemLocked(LockedItem.ItemType.Resource, resourceFile.Name))
          continue;
					
        ObjectResource objectResourceToUpdate = objectToUpdate.GetResource(resourceFile.Name);
   			if (objectResourceToUpdate == null)
   			{
   			  string error = string.Format("Could not find locked resource '{0}' within the object to update. Please create a new object instead.", resourceFile.Name);
          throw new Exception(error);
        }
          
        // The cast yields null for non-local resources, and the next line then throws
        // NullReferenceException. Locked resources are therefore expected to be local.
        ObjectLocalResource localResourceToUpdate = objectResourceToUpdate as ObjectLocalResource;

        // if the file exists make sure it's not read-only, we'll still copy the file but later on fail the updating procedure if there were gabs
        string destination = localResourceToUpdate.FullFilePath;
        if (File.Exists(destination))
        {
          FileAttributes attributes = File.GetAttributes(destination);
          if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          {
            string readOnlyFile = string.Format(" '{0}'\n", destination);
            readOnlyFiles += readOnlyFile;
            // Read-only targets are skipped, not aborted, so every other locked resource is still
            // refreshed. The collected names are then reported together in the exception thrown
            // after the loop.
            continue;
          }
        }

        // the local resource already has the destination path built relative to the project folder
        // within the path there's the original destination directory of the resource from within
        // the template, remove it and replace it with the path of the file resource (This can avoid the need to futher build on top
        // of destination, which can contain the resources folder path)
        int overlappingDestLength = destination.LastIndexOf(resourceFile.Path);
        if (overlappingDestLength > -1)
        {
          destination = destination.Remove(overlappingDestLength);
        }

        // copy the file into the destination folder 
        CopyFileFromZip(template.Path, resourceFile.Path, destination);
        
        // Children are extracted into the folder named by the last segment of the trimmed
        // destination. CopyResourceFiles then substitutes that folder name for the macro in each
        // child's destination and roots it at the project root.
        if (resourceFile.Children.Count > 0)
        {
          // this file has more resources that depend on it, copy in over the top of the destination using the file's name as the folder to place within
          string[] splitPath = PathUtils.PathSplit(destination);
          string templateResourceFolder = String.Empty;
          if (splitPath.Length > 0)
          {
            templateResourceFolder = splitPath[splitPath.Length - 1];
          }
          bool excludeIntermediateFiles = false;
          CopyResourceFiles(resourceFile.Children.ToArray(), template.Path, templateResourceFolder, excludeIntermediateFiles);
        }
        
        // update the new resource lock and any file specific data
        LockedItem item = template.GetLockedItem(LockedItem.ItemType.Resource, resourceFile.Name);
        if (item != null)
        {
          objectResourceToUpdate.Id = item.Hash;
        }
        ObjectResource templateResource = templateObject.GetResource(resourceFile.Name);
        if (templateResource != null)
        {
          // copy some specific data from the template
          objectResourceToUpdate.DeferredLoading = templateResource.DeferredLoading;
          objectResourceToUpdate.Memory = templateResource.Memory;
        }
      }
      
      // did the template update fail due to read-only files
      if (!string.IsNullOrEmpty(readOnlyFiles))
      {
        string error = string.Format("Could not update the following resource files as they are marked as read-only:\n{0}Please make these files writable and reselect the object to re-attempt the update.", readOnlyFiles);
        throw new Exception(error);
      }      
    }
    
    private static void CopyResourceFiles(TemplateResourceFile[] resourceFiles, string templatePath, string resourceFolder, bool excludeIntermediateFiles)
    {
      foreach (TemplateResourceFile resource in resourceFiles)
      {
        string destination = ReplaceResourceFolderNameMacro(resource.Destination, resourceFolder);
        destination = Path.Combine(PathUtils.GetProjectRoot(), destination);
        
        CopyFileFromZip(templatePath, resource.Path, destination);

        // When intermediate files are excluded, only top-level resources are copied and child
        // resources are skipped.
        if (!excludeIntermediateFiles)
        {
          // now copy in all the children, if any
          CopyResourceFiles(resource.Children.ToArray(), templatePath, resourceFolder, excludeIntermediateFiles);
        }
      }
    }
    
    private static string ReplaceResourceFolderNameMacro(string path, string resourceFolderName)
    {
      // do we contain the resource folder macro
      if (path.Contains(ResourceFolderNameMacro))
      {
        // replace every occurrence of the macro with the resource folder name
        path = path.Replace(ResourceFolderNameMacro, resourceFolderName);
      }
      return path;
    }

		/// <summary>
		/// Sets the values of the resources to new values for the specific resource types that have different external and internal values (e.g. resourcesDestination and schemaPath)
		/// </summary>
		/// <param name="resourcesDestination">where the resources are going to be stored or just copied from if special resource types</param>
		private static void UpdateResources(IObjectDef objectDef, string resourcesDestination, Template template)
		{
			foreach (ObjectResource resource in objectDef.Resources)
			{
				ObjectLocalResource localResource = resource as ObjectLocalResource;

				// add the resource destination path
				localResource.File = Path.Combine(resourcesDestination, localResource.File);

        // update new resource locking values too
        if (template.IsItemLocked(LockedItem.ItemType.Resource, resource.Name))
        {
          LockedItem item = template.GetLockedItem(LockedItem.ItemType.Resource, resource.Name);
					
          //only update the object's hash if the locked item has a hash value
					if (item.HasHash)
					{
						localResource.Id = item.Hash;
					}
				}
			}
		}

		/// <summary>
		/// Copies over all thumbnails new locations for the object
		/// </summary>
		/// <param name="thumbnailsDestination">where to store the thumbnails</param>
		private static void UpdateThumbnails(IObjectDef objectDef, string thumbnailsDestination)
		{
			foreach (OdcData data in objectDef.Odc.OdcData)
			{
				// get the name of the file and add it to the destination folder to finalize the new thumbnail path
				string smallImage = Path.GetFileName(data.SmallImage);
				// GetFileName drops any folder in the stored path, so thumbnails are found only by
				// file name in thumbnailsDestination. Empty image entries are left untouched.
				if (!String.IsNullOrEmpty(smallImage))
				{
					data.SmallImage = Path.Combine(thumbnailsDestination, smallImage);
				}

				string largeImage = Path.GetFileName(data.LargeImage);
				if (!String.IsNullOrEmpty(largeImage))
				{
					data.LargeImage = Path.Combine(thumbnailsDestination, largeImage);
				}

				string makerImage = Path.GetFileName(data.MakerImage);
				if (!String.IsNullOrEmpty(makerImage))
				{
					data.MakerImage = Path.Combine(thumbnailsDestination, makerImage);
				}
			}
		}
		/// <summary>
		/// Loads all template files found in the template folder.
		/// </summary>
		public static void LoadTemplates()
		{
      List<TemplateLoadError> errors = new List<TemplateLoadError>();
      // The dictionary is replaced before scanning, so a reload discards all previously loaded
      // templates even if every file now fails.
      m_templates = new Dictionary<string, Template>();

      // Create the templates folder if it doesn't exist
      if (!Directory.Exists(TemplateFolder))
      {
        Directory.CreateDirectory(TemplateFolder);
      }
      
      string[] templateFiles = Directory.GetFiles(TemplateFolder, "*.template", SearchOption.AllDirectories);

      // Load the templates
      foreach (string templatePath in templateFiles)
      {
        Template template = null;
        try
        {
          template = LoadTemplate(templatePath);
        }
        catch (ICSharpCode.SharpZipLib.Zip.ZipException)
        {
          TemplateLoadError zipError = new TemplateLoadError(templatePath, "Template format not recognised");
          errors.Add(zipError);
        }
        catch (Exception e)
        {
          TemplateLoadError generalError = new TemplateLoadError(templatePath, e.Message);
          errors.Add(generalError);
        }

        if ( template != null )
        {
          // When several files share a template name, the highest TemplateVersion wins. On equal
          // versions the first file found is kept.
          if (m_templates.ContainsKey(template.Name))
          {
            // we only want to replace the template if it has a newer version.
            Version readTemplateVersion = new Version(template.TemplateVersion);
            Version existingTemplateVersion = new Version(m_templates[template.Name].TemplateVersion);
            
            if (readTemplateVersion > existingTemplateVersion)
            {
              m_templates[template.Name] = template;
            }
          }
          else
          {
            m_templates.Add(template.Name, template);
          }
        }
      }

      // Errors are thrown only after all good templates are registered, so callers can catch the
      // exception and still use them.
      if (errors.Count > 0)
      {
        throw new TemplateLoadException(errors);
      }
    }

    /// <summary>
    /// Saves a new version of the template, with the version numbers specified within the template.
    /// </summary>
    /// <param name="templatePath">The path to the template file to save.</param>
    /// <param name="sourcePath">The source directory to place in the template.</param>
    /// <param name="templateToSave">The template object to use when serializing into the template xml file.</param>
    public static void SaveTemplate(string templatePath, string sourcePath, Template templateToSave)
    {
      // create the the template filename from its name and version 
      string templateFilename = string.Format("{0} V{1}.template", templateToSave.Name, templateToSave.TemplateVersion.ToString());
      string saveTemplatePath = Path.Combine(templatePath, templateFilename);
      
      // Create the contents file
      string template_contents = "template.contents";
      string template_contents_path = Path.Combine(sourcePath, template_contents);
      // template.contents is written into the source folder, so it is zipped with the other files.
      // LoadTemplate reads this entry by that exact name.
      FileStream output = new FileStream(template_contents_path, FileMode.Create);

      // Serialize the object
      XmlSerializer xs = new XmlSerializer(typeof(Template));
      xs.Serialize(output, templateToSave);

      // Save it out
      output.Close();

      try
      {
        // Create the zip savePath
        FastZip fz = new FastZip();
        // Recurses through sourcePath. The empty filter includes every file.
        fz.CreateZip(saveTemplatePath, sourcePath, true, string.Empty);
      }
      catch (Exception e)
      {
        throw new Exception("Failed to create template file: " + e.Message);
      }            
    }
    
    /// <summary>
    /// Checks whether or not the given template is in the deprecated template list
    /// Simply names check.
    /// </summary>
    /// <param name="template">the template to check to see if it's deprecated</param>
    /// <returns></returns>
    public static bool IsDeprecated(Template template)
    {
      foreach ( string deprecated in m_deprecatedTemplates)
      {
        // The comparison is exact and case-sensitive on the template name only; the version is
        // ignored.
        if (template.Name == deprecated)
        {
          return true;          
        }
      }
      return false;
    }
    
		/// <summary>
		/// Load a file from a template xml file (an zip archive) and return the parsed template object
		/// </summary>
		private static Template LoadTemplate(string templatePath)
		{
		  Template template = null;

		  //Open the file as a stream and open it up as a zip file
		  FileStream templateFile = File.OpenRead(templatePath);
		  ZipFile templateZip = new ZipFile(templateFile);

		  //Get the template content and open it.
		  ZipEntry entry = templateZip.GetEntry("template.contents");
		  Stream templateContents = templateZip.GetInputStream(entry);

		  //Parse the xml
		  XmlReaderSettings settings = new XmlReaderSettings();
		  // DTDs are prohibited and no resolver is set, so the contents XML cannot pull in
		  // external entities.
		  settings.DtdProcessing = DtdProcessing.Prohibit;
		  settings.XmlResolver = null;
		  XmlSerializer xs = new XmlSerializer(typeof(Template));
		  using (XmlReader reader = XmlReader.Create(templateContents, settings))
		  {
		    // If template.contents is missing, the entry is null and GetInputStream fails. That
		    // failure surfaces from LoadTemplates as a per-file load error.
		    template = (Template)(xs.Deserialize(reader));
		  }

		  //Clean up
		  templateFile.Close();
		  templateZip.Close();

			//Set the path to the template so we can access it later.
		  template.Path = templatePath;

		  return template;
		}

		/// <summary>
		/// Copies one file from a zip file to a destination
		/// </summary>
		/// <param name="zipFilePath">The zip archive that the file is located in</param>
		/// <param name="filePath">The path to the file withing the archive.</param>
		/// <param name="destination">Where to copy the files to</param>
		private static void CopyFileFromZip(string zipFilePath, string filePath, string destination)
		{
			FastZip unzip = new FastZip();

			//It seems that SharpZip uses quite a crude way of selecting files
			//based on a regex. We'll end up with collisions as we have a bunch of things 
			//named *setup.xml as an example. This limits these collisions.
			string findRegex = "^" + filePath + "$";

			// Extracts only entries whose path matches the anchored pattern and always overwrites
			// existing files. The pattern is built from the raw path, so regex characters in a
			// file name such as '.', '+' or '(' act as regex syntax and are not matched literally.
			unzip.ExtractZip(zipFilePath, destination, FastZip.Overwrite.Always, null, findRegex, null, false);
		}

    private static Dictionary<string, Template> m_templates = null;

    private static string m_templateDirectory = null;
    
    private static string m_resourceFolderNameMacro = "[OBJECT_NAME]";
    
    // Add template names to this list to deprecate them.
    private static string[] m_deprecatedTemplates = new string[] { 
      "companion_follower"
    };
  }
}
