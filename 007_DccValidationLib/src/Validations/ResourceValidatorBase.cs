using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Home.Core;
using Home.Object;
using DccValidationLib.Log;
using Home.Model.Load;

namespace DccValidationLib.Validations
{
  /// <summary>
  /// Base for budget checks: subclasses validate one resolved file set, and this class expands it
  /// across every user combination.
  /// </summary>
  public abstract class ResourceValidatorBase
  {
    /// <summary>
    /// Calls the appropriate resource validation routine from the given context.
    /// </summary>
    public abstract LogEntries Validate(IEnumerable<PathAndContext> pacs);

    /// <summary>
    /// 21 variants times 21 users times each supported language; with 3 languages that gives 1323
    /// users.
    /// </summary>
    public static List<User> GetAllPossibleDifferentTypesOfUsers()
    {
      List<User> all = new List<User>();

      for (int variant = 0; variant < 21; ++variant)
        for (int user = 0; user < 21; ++user)
          foreach (string language in Config.Instance.SupportedLanguages)
            all.Add(new User(language, variant, user));

      return all;
    }

    /// <summary>
    /// Never throws for load failures; a null model is always reported as an error, so a caught
    /// exception yields two entries.
    /// </summary>
    public static LogEntries GetModelData(string modelFilePath, out ModelData modelDataOut)
    {
      LogEntries logEntries = new LogEntries();
      modelDataOut = null;

      try
      {
        string errorMessage;
        modelDataOut = LoadModelMdl.Load(modelFilePath, out errorMessage);
      }
      catch (DirectoryNotFoundException)
      {
        logEntries.Add(new LogEntry(LogSeverity.Error, null, null, "Model File", "Cannot load " + modelFilePath + ", the directory could not be found"));        
      }
      catch (Exception e)
      {
        logEntries.Add(new LogEntry(LogSeverity.Error, null, null, "Model File", "Cannot load " + modelFilePath + " " + e.ToString()));
      }
      
      if (modelDataOut == null)
      {
        logEntries.Add(new LogEntry(LogSeverity.Error, null, null, "Model File", "Cannot load " + modelFilePath));      
      }

      return logEntries;
    }

    public LogEntries ValidateResources(IObjectDef objectDef, string resourceRef)
    {
      return ValidateResources(objectDef, new string[] { resourceRef });
    }
    public LogEntries ValidateResources(IObjectDef objectDef, IEnumerable<string> resourceRefs)
    {
      List<KeyValuePair<string, ResourceType>> refContextPairs = new List<KeyValuePair<string, ResourceType>>();
      foreach (string refName in resourceRefs)
        refContextPairs.Add(new KeyValuePair<string, ResourceType>(refName, ResourceType.NULL));

      return ValidateResources(objectDef, refContextPairs);
    }

    public LogEntries ValidateResources(IObjectDef objectDef, IEnumerable<KeyValuePair<string, ResourceType>> refContextPairs)
    {
      LogEntries logEntries = new LogEntries();

      List<User> users = GetAllPossibleDifferentTypesOfUsers();
      List<string> allUniquePacsAsStrings = new List<string>();

      foreach (User user in users)
      {
        List<string> allFilesForAllResourcesForAllUsers = new List<string>();
        List<PathAndContext> allPacsForAllResourcesForAllUsers = new List<PathAndContext>();

        // Grab all the 'who cares about user' file references.
        // NOTE: the overriden files are not resolved to cooked versions here, so that overriden but uncooked versions are checked.
        foreach (KeyValuePair<string, ResourceType> refContextPair in refContextPairs)
        {
          // The override is read uncooked, so an overridden file is checked even before it has
          // been cooked.
          string overridenRelativeFilePath = SafeObjectAccess.GetUserOverridenFile(objectDef, refContextPair.Key, user, false);
          allFilesForAllResourcesForAllUsers.Add(overridenRelativeFilePath);

          PathAndContext pac = new PathAndContext();
          pac.RelPath = overridenRelativeFilePath;
          pac.Context = refContextPair.Value;
          allPacsForAllResourcesForAllUsers.Add(pac);
        }

        // We are only interested in unique combinations of resources, no need to repeat checks between variant users and different language users.
        string uniquePac = string.Join(" ", allFilesForAllResourcesForAllUsers.ToArray());

        // A linear Contains over a list is used, so the cost grows with the number of distinct
        // combinations.
        if (!allUniquePacsAsStrings.Contains(uniquePac))
        {
          allUniquePacsAsStrings.Add(uniquePac);
          //store the unique pac
          LogEntries someLogEntries = Validate(allPacsForAllResourcesForAllUsers);

          // Can't do 'AddRange' because the user has to be applied to all log entries
          someLogEntries.SetAllUsers(user);
          logEntries.AddRange(someLogEntries);
        }
      }

      return logEntries;
    }
  }
}
