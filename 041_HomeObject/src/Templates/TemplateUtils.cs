using System;
using System.IO;
using Home.Core;

namespace Home.Object.Templates
{
  public static class TemplateUtils
  {
    /// <summary>
    /// Creates a new temporary object of the given template type. Useful to aid with
    /// the comparison of older objects, which may relay on scripts to generate data, with
    /// newer ones after a template update, for example when you update a prop.
    /// </summary>
    /// <param name="template">The template to create the object from</param>
    /// <param name="objectName">The name of the temporary object</param>
    /// <returns>The object definition of the newly created object.</returns>
    public static IObjectDef CreateTempTemplateObject(Template template, string objectName)
    {
      // This must match the resource folder computed in DeleteTempTemplateObject, or the temporary
      // resources are left behind.
      string resourceFolder = Path.Combine(ObjectManager.BuildFolder, template.ResourceFolder);
      resourceFolder = Path.Combine(resourceFolder, objectName);
      bool excludeIntermediateResources = true;
      // The object name doubles as the resource folder name for the macro, so resources land under
      // a uniquely named folder. Intermediate resources are skipped because only the comparison
      // data is needed.
      IObjectDef templateObject = TemplateManager.CreateObjectFromTemplate(template, objectName, "Test object created from new template", objectName, resourceFolder, excludeIntermediateResources);

      return templateObject;
    }

    public static void DeleteTempTemplateObject(Template template, string objectName, IObjectDef objectToDelete)
    {
      string resourceFolder = Path.Combine(ObjectManager.BuildFolder, template.ResourceFolder);
      resourceFolder = Path.Combine(resourceFolder, objectName);

      // delete the object
      ObjectManager.Instance.DeleteObject(objectToDelete.Uuid);
      
      if (Directory.Exists(resourceFolder))
      {
        PathUtils.DeleteDirectory(resourceFolder, true);
      }
    }
  }
}
