/*
 * Compares each embedded object in a scene with the object template it points to, and builds a
 * problem description paired with a fix object for each difference. Nothing in the scene is
 * changed here; the fixes are only created. GetSceneProblemsAndFixes finds every embedded object
 * and resolves its template through ObjectManager. CheckEmbeddedObjects then runs three passes
 * over the object's current parameter list: parameters no longer in the template, template
 * parameters missing from the object, and values outside a numeric range or an enum's value list.
 * Each pass returns its own dictionary, and the results are merged upward into one dictionary
 * keyed by SceneProblemDetails instances.
 */
using System;
using System.Collections.Generic;
using Pridaren.Dom;
using Home.Object;
using SceneEditor.Fixer.Fixes;

namespace SceneEditor.Fixer
{
    /// <summary>
    /// Checks all the embedded object parameters to see if
    ///   embedded object templates have changed
    /// </summary>
    public class SceneParametersFixer : Fixer
    {
        /// <summary>
        /// Category strings group the problems by kind, and each message prefix is placed before
        /// the quoted parameter name through string.Format.
        /// </summary>
        private static string m_removedCategory = "Removed Parameter";
        private static string m_removedMessage = "Removed old parameter ";

        private static string m_addedCategory = "Added Parameter";
        private static string m_addedMessage = "Added new parameter ";

        private static string m_invalidCategory = "Modified";
        private static string m_invalidMessage = "Found invalid parameter ";

        /// <summary>
        /// Checks the scene for any problems with parameters
        /// </summary>
        public override Dictionary<SceneProblemDetails, SceneFix> GetSceneProblemsAndFixes(DomCollection scene)
        {
            // Keys are new SceneProblemDetails instances, which do not override equality, so
            // merging with Add cannot collide even when two problems have identical text.
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();
            // FindType returns the DOM objects of the EmbeddedObject type in the collection; each
            // is wrapped with CreateInterface so its UUID and parameters can be read.
            IList<DomObject> embeddedObjects = scene.FindType(EmbeddedObject.Type);

            foreach (DomObject obj in embeddedObjects)
            {
                EmbeddedObject embeddedObject = obj.CreateInterface<EmbeddedObject>();
                // The 'name' attribute of the underlying DOM object becomes the game object name
                // shown with every problem found for this object.
                string name = embeddedObject.InternalObject.GetAttribute("name").ToString();
                // Problems from every embedded object go into one dictionary for the whole scene.
                Dictionary<SceneProblemDetails, SceneFix> embeddedObjectProblems = CheckEmbeddedObjects(embeddedObject, name);
                foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in embeddedObjectProblems)
                {
                    sceneProblemsAndFixes.Add(pair.Key, pair.Value);
                }
            }

            return sceneProblemsAndFixes;
        }

        /// <summary>
        /// Checks the list of embedded object templates to the embedded objects in the scene
        ///   - if the number of items in the template list is different or the names are different
        ///        then the embedded objects need to be fixed
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> CheckEmbeddedObjects(EmbeddedObject embeddedObject, string embeddedObjectName)
        {
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();
            string uuidAsString = embeddedObject.ObjectUuid;
            // Each of these guards returns an empty result rather than failing: no template UUID,
            // a UUID string that Uuid.IsValid rejects, a UUID that ObjectManager does not know, or
            // a template without an 'embedded_object' component.
            if (uuidAsString == null)
            {
                return sceneProblemsAndFixes;
            }

            if (!Uuid.IsValid(uuidAsString))
            {
                return sceneProblemsAndFixes;
            }

            Uuid uuid = new Uuid(uuidAsString);
            IObjectDef templateDef = ObjectManager.Instance.GetObject(uuid);
            if (templateDef == null)
            {
                return sceneProblemsAndFixes;
            }

            // Only objects with an embedded object component can be checked
            ObjectComponent embeddedObjectComponent = templateDef.GetComponent("embedded_object");
            if (embeddedObjectComponent == null)
            {
                return sceneProblemsAndFixes;
            }

            // Get all the parameter names and types
            IList<DomObject> embeddedObjectParameters = embeddedObject.Parameters;

            // Removed parameters
            Dictionary<SceneProblemDetails, SceneFix> removedProblems = CheckRemovedParameters(embeddedObjectParameters, embeddedObject, embeddedObjectComponent, embeddedObjectName);
            // All three passes read the same parameter list, taken before any fix is applied, so
            // none of them sees changes proposed by another.
            foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in removedProblems)
            {
                sceneProblemsAndFixes.Add(pair.Key, pair.Value);
            }

            // Added parameters
            Dictionary<SceneProblemDetails, SceneFix> addedProblems = CheckAddedParameters(embeddedObjectParameters, embeddedObject, embeddedObjectComponent, embeddedObjectName);
            foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in addedProblems)
            {
                sceneProblemsAndFixes.Add(pair.Key, pair.Value);
            }

            // Check for invalid parameter values
            Dictionary<SceneProblemDetails, SceneFix> invalidProblems = CheckInvalidParameters(embeddedObjectParameters, embeddedObjectComponent, embeddedObjectName);
            foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in invalidProblems)
            {
                sceneProblemsAndFixes.Add(pair.Key, pair.Value);
            }

            return sceneProblemsAndFixes;
        }

        /// <summary>
        /// Check all the invalid parameters 
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> CheckInvalidParameters(IList<DomObject> parameters, ObjectComponent embeddedObjectComponent, string objectName)
        {
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();

            // The numeric and enum checks each scan the whole list but only act on parameters of
            // their own type, so their results never concern the same parameter.
            Dictionary<SceneProblemDetails, SceneFix> invalidNumeric = CheckInvalidNumericParameters(parameters, embeddedObjectComponent, objectName);
            foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in invalidNumeric)
            {
                sceneProblemsAndFixes.Add(pair.Key, pair.Value);
            }

            Dictionary<SceneProblemDetails, SceneFix> invalidEnum = CheckInvalidEnumParameters(parameters, embeddedObjectComponent, objectName);
            foreach (KeyValuePair<SceneProblemDetails, SceneFix> pair in invalidEnum)
            {
                sceneProblemsAndFixes.Add(pair.Key, pair.Value);
            }

            return sceneProblemsAndFixes;
        }

        /// <summary>
        /// Check all the invalid numeric parameters
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> CheckInvalidNumericParameters(IList<DomObject> parameters, ObjectComponent embeddedObjectComponent, string objectName)
        {
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();

            foreach (DomObject parameter in parameters)
            {
                // Check if this is a numeric parameter
                string type = parameter.GetAttribute("type").ToString();
                // Only parameters whose 'type' attribute is exactly 'numeric' are range-checked
                // here; enum values are checked by the other pass.
                if (type == "numeric")
                {
                    // A parameter for which no template definition is found is skipped, since
                    // there is no range to check it against.
                    ObjectBag paramDefinition = ParameterUtils.GetParameterDefinition(parameter, embeddedObjectComponent);
                    if (paramDefinition == null)
                    {
                        continue;
                    }

                    string parameterName = parameter.GetAttribute("param_name").ToString();
                    // The name and the stored value are both read as text; the name is only used
                    // in the message.
                    string parameterValue = parameter.Value.ToString();

                    // Check the value is less than the max value
                    object maxValue = null;
                    paramDefinition.TryGetValue("max_value", out maxValue);
                    // A missing or empty max_value means there is no upper bound. For example,
                    // with max_value '10' and a stored value '12.5', the check 10 < 12.5 holds, so
                    // a fix that sets the value to the bound is recorded.
                    if (maxValue != null && maxValue.ToString() != string.Empty)
                    {
                        // Both the bound and the stored value go through float.Parse, which reads
                        // them in the current culture's number format.
                        float maxValueAsFloat = float.Parse(maxValue.ToString());
                        float paramValueAsFloat = float.Parse(parameterValue);
                        if (maxValueAsFloat < paramValueAsFloat)
                        {
                            string message = string.Format("{0} '{1}'. Value no longer in valid range. Changing value from {2} to {3}", 
                                m_invalidMessage, parameterName, paramValueAsFloat, maxValueAsFloat);
                            SceneProblemDetails sceneProblemDetails = new SceneProblemDetails(objectName, message, m_invalidCategory);
                            // The fix receives the max_value object as stored in the definition,
                            // not the parsed float.
                            InvalidParameterFix invalidParameterFix = new InvalidParameterFix(parameter, maxValue);
                            sceneProblemsAndFixes.Add(sceneProblemDetails, invalidParameterFix);
                        }
                    }

                    // Check the value is greater than the min value
                    object minValue = null;
                    paramDefinition.TryGetValue("min_value", out minValue);
                    // The lower bound works the same way: min_value '0' with a stored value '-3'
                    // gives 0 > -3 and records a fix that sets the bound. A value equal to a bound
                    // passes both checks.
                    if (minValue != null && minValue.ToString() != string.Empty)
                    {
                        float minValueAsFloat = float.Parse(minValue.ToString());
                        float paramValueAsFloat = float.Parse(parameterValue);
                        if (minValueAsFloat > paramValueAsFloat)
                        {
                            string message = string.Format("{0} '{1}'. Value no longer in valid range. Changing value from {2} to {3}", 
                                m_invalidMessage, parameterName, paramValueAsFloat, minValueAsFloat);
                            SceneProblemDetails sceneProblemDetails = new SceneProblemDetails(objectName, message, m_invalidCategory);
                            InvalidParameterFix invalidParameterFix = new InvalidParameterFix(parameter, minValue);
                            sceneProblemsAndFixes.Add(sceneProblemDetails, invalidParameterFix);
                        }
                    }
                }
            }

            return sceneProblemsAndFixes;
        }

        /// <summary>
        /// Check all the invalid enum parameters
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> CheckInvalidEnumParameters(IList<DomObject> parameters, ObjectComponent embeddedObjectComponent, string objectName)
        {
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();

            foreach (DomObject parameter in parameters)
            {
                // Check if this is a enum parameter
                string type = parameter.GetAttribute("type").ToString();
                if (type == "enum")
                {
                    ObjectBag paramDefinition = ParameterUtils.GetParameterDefinition(parameter, embeddedObjectComponent);
                    if (paramDefinition == null)
                    {
                        continue;
                    }

                    object valuesObj = null;
                    paramDefinition.TryGetValue("values", out valuesObj);
                    string parameterName = parameter.GetAttribute("param_name").ToString();
                    string parameterValue = parameter.Value.ToString();

                    // The allowed values are the 'values' entry split on commas with no trimming,
                    // and the match is exact and case-sensitive. So for 'low,medium,high' the
                    // value 'medium' passes, while 'Medium' or ' medium' does not.
                    string[] list = valuesObj.ToString().Split(new char[] { ','});
                    bool validEntry = false;
                    foreach (string entry in list)
                    {
                        if (parameterValue == entry)
                        {
                            validEntry = true;
                            break;
                        }
                    }

                    // An enum value that matches no entry is replaced by the definition's
                    // default_value, which is also shown as the new value in the message.
                    if (!validEntry)
                    {
                        object defaultObj = null;
                        paramDefinition.TryGetValue("default_value", out defaultObj);
                        string message = string.Format("{0} '{1}'. Value no longer in list of valid values. Changing value from {2} to {3}",
                            m_invalidMessage, parameterName, parameterValue, defaultObj.ToString());
                        SceneProblemDetails sceneProblemDetails = new SceneProblemDetails(objectName, message, m_invalidCategory);
                        InvalidParameterFix invalidParameterFix = new InvalidParameterFix(parameter, defaultObj);
                        sceneProblemsAndFixes.Add(sceneProblemDetails, invalidParameterFix);
                    }
                }
            }

            return sceneProblemsAndFixes;
        }

        /// <summary>
        /// Checks the list of embedded object parameters and finds any added parameters
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> CheckAddedParameters(IList<DomObject> parameters, EmbeddedObject parent, ObjectComponent embeddedObjectComponent, string objectName)
        {
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();
            
            // Check the template param types (integers, enums, floats etc)
            ICollection<string> paramTypes = ParameterUtils.GetParameterTypes();
            foreach (string templateParamType in paramTypes)
            {
                // Each parameter type maps to the name of the component data list that holds
                // template parameters of that type, so every type's list is scanned.
                string paramListType = ParameterUtils.GetParameterListTypeFromType(templateParamType);
                ObjectList templateParameters = embeddedObjectComponent.GetData(paramListType) as ObjectList;

                // Any template parameter missing from the embedded object's parameters gets added
                foreach (ObjectBag templateParameter in templateParameters)
                {
                    object templateParameterName = null;
                    templateParameter.TryGetValue("name", out templateParameterName);
                    // A template parameter whose name is not found among the object's parameters
                    // is paired with an AddedParameterFix. The fix is built from the parameter's
                    // name, its default_value text, its type and the parent embedded object.
                    if (!ParameterUtils.ParameterExistsInList(templateParameterName.ToString(), parameters))
                    {
                        object templateParameterDefaultValue = null;
                        templateParameter.TryGetValue("default_value", out templateParameterDefaultValue);
                        string message = string.Format("{0} '{1}'", m_addedMessage, templateParameterName);
                        SceneProblemDetails sceneProblemDetails = new SceneProblemDetails(objectName, message, m_addedCategory);
                        AddedParameterFix addedParameterFix = new AddedParameterFix(templateParameterName.ToString(), templateParameterDefaultValue.ToString(), templateParamType, parent);
                        sceneProblemsAndFixes.Add(sceneProblemDetails, addedParameterFix);
                    }
                }
            }

            return sceneProblemsAndFixes;
        }

        /// <summary>
        /// Checks the list of embedded object parameters and finds any removed parameters
        /// </summary>
        private Dictionary<SceneProblemDetails, SceneFix> CheckRemovedParameters(IList<DomObject> parameters, EmbeddedObject parent, ObjectComponent embeddedObjectComponent, string objectName)
        {
            Dictionary<SceneProblemDetails, SceneFix> sceneProblemsAndFixes = new Dictionary<SceneProblemDetails, SceneFix>();
            
            // Check each parameter exists in the template. 
            foreach (DomObject parameter in parameters)
            {
                string parameterName = parameter.GetAttribute("param_name").ToString();
                string type = parameter.GetAttribute("type").ToString();

                // The scene parameter's own type chooses which template list is searched. A
                // parameter therefore counts as removed when its name is absent from the list for
                // its type, even if that name still exists under another type.
                string paramTypeFromParam = ParameterUtils.GetParameterListTypeFromType(type);
                ObjectList templateParameters = embeddedObjectComponent.GetData(paramTypeFromParam) as ObjectList;
                if (!ParameterUtils.ParameterExistsInObjectTemplate(parameterName, templateParameters))
                {
                    string message = string.Format("{0} '{1}'", m_removedMessage, parameterName);
                    SceneProblemDetails sceneProblemDetails = new SceneProblemDetails(objectName, message, m_removedCategory);
                    // The fix is given both the parameter's DOM object and the embedded object it
                    // belongs to.
                    RemovedParameterFix removedParameterFix = new RemovedParameterFix(parameter, parent);
                    sceneProblemsAndFixes.Add(sceneProblemDetails, removedParameterFix);
                }
            }

            return sceneProblemsAndFixes;
        }
    }
}
