/*
 * Binds a scene object element to an object definition found by its uuid attribute, and keeps the
 * element's name, display model and parameter children in step with that definition. On the first
 * successful attach, Initialize resolves the definition, builds the list of models that have an
 * .atgi file on disk and subscribes to the design view's selection. When the uuid changes,
 * OnAttributeChanged refreshes the name, picks a display model, rebuilds the parameter children
 * from the definition's embedded_object lists and reselects the object; a display model change
 * only reloads the render model. m_objDef, m_modelList and m_atgiFile are the state these paths
 * share, and GetAttributeEnum and ModelAtgi expose the last two.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SceneEditor
{
    public class EmbeddedObject
        : Pridaren.Dom.DomObjectInterface, IDynamicallyEnumerable, IRenderableModel
    {
        #region Interface

        /// <summary>
        /// Schema bindings for sceneObjectType; the uuid, objName and dispModel attributes and the
        /// parameter children are what the handlers below read and write.
        /// </summary>
        [Pridaren.Dom.DomComplexType("sceneObjectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomComplexType Type = null;

        [Pridaren.Dom.DomMetaElement("parameter", "sceneObjectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaElement ParameterElement = null;

        [Pridaren.Dom.DomMetaAttribute("uuid", "sceneObjectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaAttribute ObjectIdAttribute = null;

        [Pridaren.Dom.DomMetaAttribute("objName", "sceneObjectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaAttribute ObjectNameAttribute = null;

        [Pridaren.Dom.DomMetaAttribute("dispModel", "sceneObjectType", "http://home.soltaza.net/schema/sceneeditor/1_3_0")]
        public static Pridaren.Dom.DomMetaAttribute DisplayModelAttribute = null;

        #endregion

        /// <summary>
        /// Determines whether this interface can attach to the DomObject and initializes it on first attach.
        /// </summary>
        /// <param name="domObject">The DOM object.</param>
        protected override bool CanAttach(Pridaren.Dom.DomObject domObject)
        {
            bool canAttach = base.CanAttach(domObject);
            // Initialization runs once per interface instance, on the first CanAttach call that
            // succeeds; Initialize is handed the candidate object and reads its attributes from it
            // rather than from InternalObject.
            if (canAttach && !m_initialized)
            {
                Initialize(domObject);
                m_initialized = true;
            }
            return canAttach;
        }

        #region Attribute events
        /// <summary>
        /// Called when [attribute changed].
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnAttributeChanged(Pridaren.Dom.AttributeEventArgs e)
        {
            // A new uuid drives the full refresh: name, model list, display model, parameters and
            // selection. Attributes are matched by name.
            if (e.MetaAttribute.Name == ObjectIdAttribute.Name)
            {
                string uuidString = e.NewValue.ToString();
                // An invalid uuid blanks the name and shrinks the model list to just "default";
                // m_objDef keeps whatever it held before.
                if (!Home.Object.Uuid.IsValid(uuidString))
                {
                    this.InternalObject.SetAttribute(ObjectNameAttribute, string.Empty);
                    ResetModelList();
                }
                else
                {
                    Home.Object.Uuid objectUuid = new Home.Object.Uuid(uuidString);
                    m_objDef = Home.Object.ObjectManager.Instance.GetObject(objectUuid);

                    // When the definition is found, the name comes from its header component,
                    // replaced by the phrase in the application language if the definition has a
                    // localised item keyed by that name.
                    if (m_objDef != null)
                    {
                        var headerComponent = m_objDef.GetComponent("header");
                        string nameString = headerComponent.GetData("name").ToString();
                        Home.Object.ObjectLocalisedItem localisedName = m_objDef.GetLocalisedItem(nameString);

                        if (localisedName == null)
                        {
                            this.InternalObject.SetAttribute(ObjectNameAttribute, nameString);
                        }
                        else
                        {
                            string localLanguageName = localisedName.GetLocalisedPhrase(ApplicationLocalisation.Instance.Language);
                            this.InternalObject.SetAttribute(ObjectNameAttribute, localLanguageName);
                        }
                        // Rebuilds m_modelList from the definition's model resources; if the
                        // lookup failed, the list is left as it was.
                        GetAtgiModelList();
                    }
                    else
                    {
                        this.InternalObject.SetAttribute(ObjectNameAttribute, string.Empty);
                    }
                }

                // An empty uuid blanks the display model. Otherwise m_modelList always starts with
                // "default", so a length of two means exactly one real model: ["default","tree"]
                // selects and loads "tree", while ["default"] or ["default","a","b"] fall back to
                // "default".
                if (uuidString == string.Empty)
                {
                    this.InternalObject.SetAttribute(DisplayModelAttribute, string.Empty);
                }
                else
                {
                    if (m_modelList.Length == 2)
                    {
                        this.InternalObject.SetAttribute(DisplayModelAttribute, m_modelList[1]);
                        SetDisplayModel(m_modelList[1]);
                    }
                    else
                    {
                        this.InternalObject.SetAttribute(DisplayModelAttribute, m_modelList[0]);
                    }
                }

                // All existing parameter children are removed before the definition's parameters
                // are added with their default values, so values edited earlier are discarded;
                // AddParameters adds nothing while m_objDef is null.
                RemoveAllParameters();
                AddParameters();

                // Replaces the design view selection with this object alone, built from its DOM
                // path.
                Pridaren.Games.Editors.DesignView designView = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Games.Editors.DesignView>();
                designView.Context.Selection.Clear();
                Belravel.Atf.Path<Pridaren.Dom.DomObject> path = new Belravel.Atf.Path<Pridaren.Dom.DomObject>(this.InternalObject.GetPath());
                designView.Context.Selection.Set(path);

            }
            else if (e.MetaAttribute.Name == DisplayModelAttribute.Name)
            {
                // A display model change only swaps the rendered .atgi; the model list and the
                // parameters are left alone.
                SetDisplayModel(e.NewValue.ToString());
            }
            // The base handler runs after the refresh in both branches and for every other
            // attribute.
            base.OnAttributeChanged(e);
        }
        #endregion

        #region ModelDisplay

        /// <summary>
        /// Starts from the proxy model and replaces it only when the uuid resolves to a definition
        /// and the stored display model names a local resource; "default" or a name that doesn't
        /// resolve keeps the proxy.
        /// </summary>
        public void Initialize(Pridaren.Dom.DomObject domObject)
        {
            // Setup default (proxy model)
            m_atgiFile = GetDefaultProxyPath();

            string uuidString = domObject.GetAttribute(ObjectIdAttribute).ToString();

            if (Home.Object.Uuid.IsValid(uuidString))
            {
                Home.Object.Uuid uuid = new Home.Object.Uuid(uuidString);
                m_objDef = Home.Object.ObjectManager.Instance.GetObject(uuid);

                if (m_objDef != null)
                {
                    GetAtgiModelList();

                    // Override default with one assigned to displayModel
                    string modelString = domObject.GetAttribute(DisplayModelAttribute).ToString();
                    if (modelString != "default")
                    {
                        Home.Object.ObjectResource resource = m_objDef.GetResource(modelString);
                        // Returns null when the resource is missing or not local, in which case
                        // the proxy model is kept, as in SetDisplayModel.
                        m_atgiFile = GetAtgiFromResource(resource) ?? GetDefaultProxyPath();
                    }
                }
            }

            // Subscribed once per instance, since CanAttach guards this call with m_initialized;
            // the handler ignores events unless this object is selected.
            Pridaren.Games.Editors.DesignView designView = LevelEditorApplication.Plugins.GetPlugin<Pridaren.Games.Editors.DesignView>();
            // monitor selection so we can update the editor when the uuid object is updated via the connection tool
            if (designView != null)
            {
                designView.Context.Selection.Changed += ContextSelectionChanged;
            }
        }

        /// <summary>
        /// Combines the scene editor resources folder with the proxy path, converts it to a Windows
        /// path and lowercases the whole string.
        /// </summary>
        public static string GetDefaultProxyPath()
        {
            string defaultPath = System.IO.Path.Combine(SceneEditor.PathUtilities.GetSceneEditorResources(), m_proxyPath);
            defaultPath = PathUtilities.ConvertToWindowsPath(defaultPath).ToLower();
            return defaultPath;
        }

        /// <summary>
        /// Raw uuid attribute text, or null when the attribute has no value; callers still check it
        /// with Uuid.IsValid.
        /// </summary>
        public string ObjectUuid
        {
            get
            {
                object uuidObject = this.InternalObject.GetAttribute(ObjectIdAttribute);

                if (uuidObject != null)
                {
                    return uuidObject.ToString();
                }
                return null;
            }
        }

        /// <summary>
        /// Supplies the choice list for dispModel, returning the very array held in m_modelList;
        /// other attributes have no choices and get null.
        /// </summary>
        public string[] GetAttributeEnum(string attr)
        {
            if (attr == DisplayModelAttribute.Name)
            {
                return m_modelList;
            }
            return null;
        }

        /// <summary>
        /// Maps a local resource's built file to its intermediate .atgi:
        /// ".../Build/models/tree.dae" becomes ".../Intermediate/models/tree.atgi". The replacement
        /// is case-sensitive and only matches forward slashes. A null or non-local resource gives
        /// null.
        /// </summary>
        public string GetAtgiFromResource(Home.Object.ObjectResource rsrc)
        {
            if (rsrc == null)
            {
                return null;
            }

            var model = rsrc as Home.Object.ObjectLocalResource;
            if (model == null)
            {
                return null;
            }
            string atgiFile = model.FullFilePath.Replace("/Build/", "/Intermediate/");
            atgiFile = System.IO.Path.ChangeExtension(atgiFile, ".atgi");
            return atgiFile;
        }

        /// <summary>
        /// Leaves only the "default" entry, which stands for the proxy model.
        /// </summary>
        public void ResetModelList()
        {
            m_modelList = new String[1];
            m_modelList[0] = "default";
        }
        /// <summary>
        /// Puts "default" first, then each model resource whose .atgi exists on disk, in the
        /// definition's order; File.Exists returns false for a null path, so non-local resources
        /// are dropped. With no definition the list is just "default".
        /// </summary>
        public void GetAtgiModelList()
        {
            List<Home.Object.ObjectResource> obj_resources = null;
            if (m_objDef == null)
            {
                obj_resources = new List<Home.Object.ObjectResource>();
            }
            else
            {
                obj_resources = m_objDef.GetResources("model");
            }


            System.Collections.ArrayList validModels = new System.Collections.ArrayList(1);
            validModels.Add("default");
            foreach (Home.Object.ObjectResource rsrc in obj_resources)
            {
                string atgiFile = GetAtgiFromResource(rsrc);
                if (System.IO.File.Exists(atgiFile))
                {
                    validModels.Add(rsrc.Name);
                }
            }
            m_modelList = (string[])validModels.ToArray(typeof(String));
        }
        /// <summary>
        /// Path of the .atgi currently rendered: the proxy path unless a resource model was chosen.
        /// </summary>
        public string ModelAtgi
        {
            get { return m_atgiFile; }
        }

        #endregion

        #region ParameterManagement

        /// <summary>
        /// Searches the string, boolean, numeric and enum lists in that order and returns the first
        /// bag whose name matches, so a name repeated across lists resolves to the earlier list.
        /// Null when nothing matches or there is no definition.
        /// </summary>
        public Home.Object.ObjectBag GetParameterDefinition(String parameterName)
        {

            Home.Object.ObjectBag bag = GetParameterDefinitionOfType(parameterName, "string_parameters");

            if (bag != null)
            {
                return bag;
            }

            bag = GetParameterDefinitionOfType(parameterName, "boolean_parameters");

            if (bag != null)
            {
                return bag;
            }

            bag = GetParameterDefinitionOfType(parameterName, "numeric_parameters");

            if (bag != null)
            {
                return bag;
            }

            bag = GetParameterDefinitionOfType(parameterName, "enum_parameters");

            if (bag != null)
            {
                return bag;
            }

            return null;
        }


        /// <summary>
        /// Linear search of the parameter children by their param_name attribute; the first match
        /// wins, and the result is null if none matches.
        /// </summary>
        private Pridaren.Dom.DomObject GetParameter(string parameterName)
        {
            IList<Pridaren.Dom.DomObject> parameters = this.InternalObject.GetChildren("parameter");

            foreach (Pridaren.Dom.DomObject parameter in parameters)
            {
                string currentParamName = parameter.GetAttribute("param_name").ToString();
                if (currentParamName == parameterName)
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Null when there is no definition, no embedded_object component or no list of this type.
        /// Entries without a name compare as an empty string.
        /// </summary>
        private Home.Object.ObjectBag GetParameterDefinitionOfType(String parameterName, String parameterListType)
        {
            if (m_objDef != null)
            {
                Home.Object.ObjectComponent objComponent = m_objDef.GetComponent("embedded_object");
                if (objComponent == null)
                {
                    return null;
                }

                Home.Object.ObjectList propertyList = objComponent.GetData(parameterListType) as Home.Object.ObjectList;
                if (propertyList == null)
                {
                    return null;
                }

                foreach (Home.Object.ObjectBag parameterProperty in propertyList)
                {
                    string currentParameterName = string.Empty;
                    object textObj = null;
                    if (parameterProperty.TryGetValue("name", out textObj))
                    {
                        currentParameterName = textObj.ToString();
                    }

                    if (currentParameterName == parameterName)
                    {
                        return parameterProperty;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Adds children in the same list order that GetParameterDefinition searches, so when a
        /// name appears in two lists, the earlier list's type is the one kept.
        /// </summary>
        private void AddParameters()
        {
            if (m_objDef != null)
            {
                AddParametersOfType("string_parameters", "string");
                AddParametersOfType("boolean_parameters", "bool");
                AddParametersOfType("numeric_parameters", "numeric");
                AddParametersOfType("enum_parameters", "enum");
            }
        }

        /// <summary>
        /// Entries that are not ObjectBags are skipped; a missing component or list adds nothing.
        /// </summary>
        private void AddParametersOfType(String parameterListType, String parameterType)
        {
            Home.Object.ObjectComponent objComponent = m_objDef.GetComponent("embedded_object");
            if (objComponent == null)
            {
                return;
            }

            Home.Object.ObjectList propertyList = objComponent.GetData(parameterListType) as Home.Object.ObjectList;

            if (propertyList != null)
            {
                for (int i = 0; i < propertyList.Count; i++)
                {
                    Home.Object.ObjectBag bag = propertyList[i] as Home.Object.ObjectBag;
                    if (bag != null)
                    {
                        AddParameter(bag, parameterType);
                    }
                }
            }
        }

        /// <summary>
        /// Throws when the definition entry lacks a non-empty name or default_value, which stops
        /// the remaining additions. The header name is read only for those messages.
        /// </summary>
        private void AddParameter(Home.Object.ObjectBag parameter, String type)
        {
            Home.Object.ObjectComponent objNameComponent = m_objDef.GetComponent("header");
            string objName = objNameComponent.GetData("name").ToString();

            object paramNameObj = null;
            if (!parameter.TryGetValue("name", out paramNameObj) || paramNameObj == null || paramNameObj.ToString() == string.Empty)
            {
                throw new Exception("Parameter of type '" + type + "' found within object '" + objName + "' which has no name property set");
            }
            string paramName = paramNameObj.ToString();

            object defaultValueObj = null;
            if (!parameter.TryGetValue("default_value", out defaultValueObj) || defaultValueObj == null || defaultValueObj.ToString() == string.Empty)
            {
                throw new Exception("Parameter '" + paramName + "' found within object '" + objName + "' which has no default_value property set");
            }


            // A name that is already present is left untouched, so only the first definition with
            // that name creates a child. The child's value is the default's text, and its type is
            // the tag passed in ("string", "bool", "numeric" or "enum").
            if (GetParameter(paramName) == null)
            {
                Pridaren.Dom.DomObject paramObj = new Pridaren.Dom.DomObject(ParameterElement);
                Pridaren.Dom.DomMetaAttribute nameAtt = paramObj.Type.GetAttribute("param_name");
                Pridaren.Dom.DomMetaAttribute typeAtt = paramObj.Type.GetAttribute("type");
                paramObj.SetAttribute(nameAtt, paramName);
                paramObj.SetAttribute(typeAtt, type);
                paramObj.Value = defaultValueObj.ToString();
                this.InternalObject.AddChild(ParameterElement, paramObj);
            }
        }




        /// <summary>
        /// Walks backwards so that, if the child list reflects removals, the indices not yet
        /// visited stay valid.
        /// </summary>
        private void RemoveAllParameters()
        {

            IList<Pridaren.Dom.DomObject> parameters = this.InternalObject.GetChildren("parameter");
            for (int i = parameters.Count - 1; i >= 0; i--)
            {
                Pridaren.Dom.DomObject param = parameters[i];
                this.InternalObject.RemoveChild(param);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Falls back to the proxy when there is no definition, the name is "default", or the
        /// resource is missing or not local. The chosen path is handed as a Uri to the RenderModel
        /// interface of the same DOM object.
        /// </summary>
        private void SetDisplayModel(string displayModel)
        {

            Home.Object.ObjectResource resource;
            if (m_objDef == null || displayModel == "default")
            {
                m_atgiFile = GetDefaultProxyPath();
            }
            else
            {
                resource = m_objDef.GetResource(displayModel);
                m_atgiFile = GetAtgiFromResource(resource);
            }

            if (m_atgiFile == null)
            {
                // We've been sent a model that doesn't exist anymore, so set it back to the proxy for safety.
                m_atgiFile = GetDefaultProxyPath();
            }

            RenderModel renderModel = InternalObject.CreateInterface<RenderModel>();
            renderModel.AtgiUri = new Uri(m_atgiFile);
        }

        /// <summary>
        /// Reacts only when some selected path ends at this object. It clears the object manager's
        /// cached entry for the uuid before asking for the name, so the name is fetched afresh; an
        /// empty uuid leaves the name alone, while an invalid uuid or an unknown object blanks it.
        /// </summary>
        private void ContextSelectionChanged(object sender, EventArgs e)
        {
            Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>> selection = null;
            if (sender is Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>>)
                selection = sender as Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>>;

            if (InternalObject == null || selection == null)
            {
                return;
            }

            bool selected = false;
            // looking for this specific DomObject in Selection
            foreach (Belravel.Atf.Path<Pridaren.Dom.DomObject> path in selection)
            {
                if (path.Last == InternalObject)
                {
                    selected = true;
                    break;
                }
            }
            if (!selected)
            {
                return;
            }

            //Refresh our objName based on the Uuid attribute
            string uuidString = InternalObject.GetAttribute(ObjectIdAttribute).ToString();
            if (string.IsNullOrEmpty(uuidString))
            {
                return;
            }
            if (Home.Object.Uuid.IsValid(uuidString))
            {
                Home.Object.Uuid objectUuid = new Home.Object.Uuid(uuidString);
                Home.Object.ObjectManager.Instance.ClearCache(objectUuid);

                string objName = Home.Object.ObjectManager.Instance.GetObjectName(objectUuid);
                if (objName != null)
                {
                    InternalObject.SetAttribute(ObjectNameAttribute, objName);
                    return;
                }
            }
            InternalObject.SetAttribute(ObjectNameAttribute, string.Empty);
        }
        #endregion

        #region convenience methods
        /// <summary>
        /// Gets the parameter child DomObjects.
        /// </summary>
        public IList<Pridaren.Dom.DomObject> Parameters
        {
            // Read from the DOM on each access.
            get { return this.InternalObject.GetChildren("parameter"); }
        }
        #endregion

        /// <summary>
        /// Relative to the scene editor resources folder; it names the same file that LuaGame uses
        /// as its proxy.
        /// </summary>
        private const string m_proxyPath = "Atgi\\LuaGame.atgi";
        private string m_atgiFile;
        /// <summary>
        /// Starts as just "default", and every rebuild puts "default" first.
        /// </summary>
        private String[] m_modelList = new String[] { "default" };
        private Home.Object.IObjectDef m_objDef;
        /// <summary>
        /// Set by CanAttach after Initialize has run.
        /// </summary>
        private bool m_initialized = false;
    }
}
