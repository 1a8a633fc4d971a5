/*
 * Checks a scene XML file against rule groups that the caller selects, and collects fatal issues,
 * errors and warnings into one PluginResult. Run receives the scene path, a resource root and a
 * list of ComponentKey values, loads the scene into m_document and calls the rule method for each
 * requested key. Rules find nodes by xsi:type through XmlHelper and read attributes through
 * XmlUtils. They also resolve asset sources against m_resourceRoot and look at files on disk, the
 * object manager, SCREAM sound banks, the .sdc file and the screen links files. Scene-type keys
 * combine "must not contain" checks with PostValidate.RunEnvironment and the shared spawn point
 * and lpid checks. Besides the document and root, two more pieces of state are shared:
 * m_screenTypeDic, filled while screen links are read, and a static parameter-type map that is
 * filled on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Home.Core;
using Home.Plugin;
using Home.Scene;
using Belravel.Atf.VectorMath;
using System.Text.RegularExpressions;
using DccValidationLib.Validations;
using DccValidationLib.Log;
using Home.Graphics;
using System.Drawing;

namespace Home.Validation.Scene
{
    /// <summary>
    /// Plugin whose Run method sets m_resourceRoot and m_document before any rule reads them, so
    /// the private rule methods only make sense once Run has loaded a scene.
    /// </summary>
    public class SceneValidator : PluginBase
    {
        #region Constants ------------------------------------------------------

        /// <summary>
        /// Keys that name the components registered in the constructor and also select rule groups
        /// in Run. Run tests them with List.Contains on boxed values, so the list must hold
        /// ComponentKey values, not their names or integers.
        /// </summary>
        public enum ComponentKey
        {
            kAgeRating,
            kEnvironmentMap,
            kParticleEffect,
            kScreens,
            kSdc,
            kSoundBanks,
            kSoundZones,
            kGames,
            kSeats,
            kModels,
            kTriggers,
            kCollision,
            kPersonalSpace,
            kEmbeddedObjects,
            kScripting,
            kAsset,
            kClubHouse,
            kPublicSpace,
            kGame16Space,
            kGame32Space,
            kGame60Space,
            kVideoSpace,
            kPublicNoVideo,
            kPersonalVideoSpace,
            kPersonalNoVideo,
            kArcadeSpace,
            kSceneFile,
            kEntities,
            kAtmosphereFile,
            kPictureHooks,
            kProps
        }

        /// <summary>
        /// Maps a parameter's type attribute to the name of the list in the object's
        /// embedded_object component where parameters of that type are defined. The map is static,
        /// so all instances share it. It is filled once, by the first ValidateParameters call that
        /// finds it empty. Types not listed here never resolve to a list.
        /// </summary>
        static Dictionary<string, string> m_parameterTypeToListType = new Dictionary<string, string>();

        /// <summary>
        /// Matches any text containing four groups of eight hexadecimal digits joined by hyphens,
        /// optionally wrapped in braces. The leading and trailing .* let other characters surround
        /// the run, so only values with no such run anywhere are rejected. Callers here test only
        /// Success and never read the uuid group.
        /// </summary>
        static string ms_uuidPattern = @".*(?<uuid>(\{){0,1}[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}\-[0-9a-fA-F]{8}(\}){0,1}?).*"; 
        #endregion

        #region Fields ---------------------------------------------------------

        /// <summary>
        /// Default message area width and height, used by ValidateClubHouse when a bulletin has no
        /// Message attribute at all. They are formatted as "600 250" and then parsed back exactly
        /// like an authored value.
        /// </summary>
        private const float kMessageWidth = 600.0f;
        private const float kMessageHeight = 250.0f;
        /// <summary>
        /// Default margins used when MessageMargin is absent, giving "30 25". With all defaults the
        /// width rule needs 600 &gt;= 30*2+135 = 195 and the height rule needs 250 &gt;= 25*2+70 =
        /// 120, so default values always pass.
        /// </summary>
        private const float kMessageMarginWidth = 30.0f;
        private const float kMessageMarginHeight = 25.0f;

        /// <summary>
        /// Distance below which PictureHookPositionValid reports two picture hooks as too close.
        /// The comparison uses &gt;=, so a pair exactly 0.01 apart passes.
        /// </summary>
        private const float m_minimumDistance = 0.01f; // 1cm minimum distance between picture hook

        /// <summary>
        /// Largest number of object entries allowed under one LANGUAGE element of the .sdc file.
        /// ValidateSdc counts per language, so each language may list up to eight.
        /// </summary>
        public const int kMax_Predownload = 8;

        /// <summary>
        /// Scene XML that SetupXml loads at the start of Run. Every rule method reads it, so no
        /// rule may run before SetupXml has been called.
        /// </summary>
        private XmlDocument m_document;
        /// <summary>
        /// Screen ID mapped to the TYPE text from the screen links files. ValidateScreens replaces
        /// it with an empty dictionary, ValidateScreenLinks fills it and ValidateGeometryScreens
        /// reads it, so those calls must keep that order.
        /// </summary>
        private Dictionary<string, string> m_screenTypeDic;

        #endregion

        #region Rules ----------------------------------------------------------

        /// <summary>
        /// Reports an error when no age_rating element from the scene namespace exists anywhere in
        /// the document. Its contents are not examined, so one empty element is enough to pass.
        /// </summary>
        private void ValidateAgeRating(ref PluginResult result)
        {
            XmlNodeList ageRating = m_document.GetElementsByTagName("age_rating", PluginConfiguration.SceneNamespace);
            if (ageRating.Count == 0)
            {
                result.Error("Scene contains no age rating info", PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// Arcade spaces may contain neither club bulletin screens nor video screens. After those
        /// two checks, the environment post-validation for SceneType.ArcadeSpace is merged into the
        /// result.
        /// </summary>
        private void ValidateArcadeSpace(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            ValidateSceneHasNoScreens(ref result);

            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.ArcadeSpace));
        }

        /// <summary>
        /// Runs the source-path check and the export check on every asset node from
        /// XmlHelper.GetAllAssets. Each asset is checked on its own and may add several issues.
        /// </summary>
        private void ValidateAsset(ref PluginResult result)
        {
            XmlNodeList assets = XmlHelper.GetAllAssets(m_document);
            foreach (XmlNode asset in assets)
            {
                ValidateSourceAttribute(asset, ref result);
                ValidateExcludedAsset(asset, ref result);
            }
        }

        /// <summary>
        /// Can report two fatal issues for one asset: characters outside the allowed set in the
        /// source attribute as written, and a resolved path that does not exist on disk. The second
        /// check runs even when the first has failed.
        /// </summary>
        private void ValidateSourceAttribute(XmlNode asset, ref PluginResult result)
        {
            string assetName = XmlUtils.GetAttributeValue(asset, "name");
            string source = XmlUtils.GetAttributeValue(asset, "source");

            // check for invalid characters
            Regex regex = new Regex("[^a-zA-Z0-9\\-:_\\\\/.]");
            // The character class allows letters, digits, hyphen, colon, underscore, backslash,
            // slash and dot. Any other single character makes the whole source invalid; for
            // example "my model.mdl" fails on the space.
            if (regex.IsMatch(source))
            {
                result.Fatal(String.Format("Asset \"{0}\" has an invalid source path which contains invalid characters, allowed characters are letters 'a-z' 'A-Z', numbers '0-9' and special characters '. \\ / - : _'", assetName));
            }

            // The character check above ran on the raw source. Only now is the source turned into
            // a disk path against m_resourceRoot, and File.Exists tests that resolved path.
            source = Home.Scene.Updater.Converter.SafeResolveResourceRootPath(source, m_resourceRoot);

            // check for existence of assets
            if (!File.Exists(source))
            {
                result.Fatal(String.Format("Asset file '{0}' does not exist", source));
            }
        }

        /// <summary>
        /// Only assets whose export attribute is present and parses to false are checked; a missing
        /// attribute or true returns at once. Such an asset is fatal when a node from
        /// XmlHelper.GetAllNodes that is itself exported has a direct child whose ref names the
        /// asset.
        /// </summary>
        private void ValidateExcludedAsset(XmlNode asset, ref PluginResult result)
        {
            string exportBool = XmlUtils.GetAttributeValue(asset, "export");
            // bool.Parse accepts only true or false, ignoring case and surrounding whitespace; any
            // other text throws FormatException from this line.
            if (exportBool == null || bool.Parse(exportBool) == true)
            {
                return;
            }

            string assetName = XmlUtils.GetAttributeValue(asset, "name");
            // Every node is scanned and each of its direct children is compared, so the work grows
            // with the number of excluded assets times the size of the node list.
            IList<XmlNode> allGeoNodes = XmlHelper.GetAllNodes(m_document);
            foreach (XmlNode node in allGeoNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (XmlUtils.HasAttribute(childNode, "ref"))
                    {
                        string refAttribute = XmlUtils.GetAttributeValue(childNode, "ref");
                        if (refAttribute != null)
                        {
                            // Drops the first character of the reference before comparing it with
                            // the asset name, so "#rock" becomes "rock". References are therefore
                            // expected to carry a one-character prefix.
                            refAttribute = refAttribute.Remove(0, 1);
                            if (refAttribute == assetName)
                            {
                                string geoExportBool = XmlUtils.GetAttributeValue(node, "export");
                                // A referencing node that is excluded itself is accepted. Only an
                                // exported referencing node (no export attribute, or true)
                                // produces the fatal error.
                                if (geoExportBool == null || bool.Parse(geoExportBool) == true)
                                {
                                    string geoName = XmlUtils.GetAttributeValue(node, "name");

                                    string errorMessage = String.Format("Asset '{0}' is marked to not be exported but is referenced by the game object '{1}'", assetName, geoName);
                                    result.Fatal(errorMessage);
                                    // Leaves only the loop over this node's children. Each
                                    // referencing node therefore reports at most once, and the
                                    // scan goes on with the next node.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allows at most one atmosFileType node, and every node found must have an s:file child. A
        /// scene with no atmosphere file passes both checks.
        /// </summary>
        private void ValidateAtmosphereFile(ref PluginResult result)
        {
            IList<XmlNode> atmosphereFileNodes = XmlHelper.GetNodesByXsiType(m_document, "atmosFileType");
            if (atmosphereFileNodes.Count > 1)
            {
                result.Fatal("You cannot have more than one Atmosphere File in a scene", PluginFramework.CategoryType.Scene);
            }

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(m_document.NameTable);
            // Binds prefix s to the root element's xmlns value, so the XPath s:file can select
            // child elements in the scene's default namespace. An unprefixed name in XPath would
            // only match elements that have no namespace.
            nsmgr.AddNamespace("s", m_document.DocumentElement.Attributes["xmlns"].Value);

            foreach (XmlNode atmosNode in atmosphereFileNodes)
            {
                XmlNode fileNode = atmosNode.SelectSingleNode("s:file", nsmgr);
                if (fileNode == null)
                {
                    // The name is read through the Attributes indexer, so the node is expected to
                    // carry a name attribute.
                    string atmosName = atmosNode.Attributes["name"].Value;
                    string message = String.Format("Atmosphere File '{0}' has no file reference", atmosName);
                    result.Fatal(message, PluginFramework.CategoryType.Scene);
                }
            }
        }

        /// <summary>
        /// A club house must not embed objects that have a furniture component, and it needs at
        /// least one ClubBulletinType screen. Each bulletin's name, quad shape, texture and message
        /// area are checked before the ClubHouse environment post-validation is added.
        /// </summary>
        private void ValidateClubHouse(ref PluginResult result)
        {
            // Check for embedded objects
            IList<XmlNode> embeddedObjects = XmlHelper.GetNodesByXsiType(m_document, "sceneObjectType");
            foreach (XmlNode embeddedObject in embeddedObjects)
            {
                string embeddedObjectName = XmlUtils.GetAttributeValue(embeddedObject, "name");

                ValidateEmbeddedInSpace(embeddedObject, embeddedObjectName, "club house", ref result);
            }

            // Check for at least one bulletin screen
            IList<XmlNode> clubBulletinNodes = XmlHelper.GetNodesByXsiType(m_document, "ClubBulletinType");
            if (clubBulletinNodes.Count < 1)
            {
                result.Error(String.Format("No club bulletin screen found"), PluginFramework.CategoryType.Scene);
            }

            foreach (XmlNode node in clubBulletinNodes)
            {
                string bulletinName = XmlUtils.GetAttributeValue(node, "name");
                // A return here, or at either texture check below, leaves the whole method. Later
                // bulletins are then not checked, and the ClubHouse post-validation at the end is
                // not added to the result.
                if (string.IsNullOrEmpty(bulletinName))
                {
                    result.Error(String.Format("Club bulletin screen has no name"), PluginFramework.CategoryType.Scene);
                    return;
                }

                ValidateClubBulletinScreenIsQuad(node, ref result);

                // The texture child must exist and carry a non-empty ref. Both failures use the
                // same message text.
                XmlNode textureNode = XmlUtils.GetChild(node, "texture");
                if (textureNode == null)
                {
                    result.Error(String.Format("Club bulletin screen named: \"{0}\" message texture not set", bulletinName), PluginFramework.CategoryType.Scene);
                    return;
                }

                string textureRef = XmlUtils.GetAttributeValue(textureNode, "ref");
                if (string.IsNullOrEmpty(textureRef))
                {
                    result.Error(String.Format("Club bulletin screen named: \"{0}\" message texture not set", bulletinName), PluginFramework.CategoryType.Scene);
                    return;
                }

                // An empty attribute is an error, but a missing attribute (null) falls through to
                // the defaults below. So Message="" is reported, while leaving out Message is
                // accepted.
                string message = XmlUtils.GetAttributeValue(node, "Message");
                string messageMargin = XmlUtils.GetAttributeValue(node, "MessageMargin");
                if (message == string.Empty)
                {
                    result.Error(String.Format("Club bulletin screen named: \"{0}\" has no message screen width/height", bulletinName), PluginFramework.CategoryType.Scene);
                }
                else if (messageMargin == string.Empty)
                {
                    result.Error(String.Format("Club bulletin screen named: \"{0}\" has no message margin", bulletinName), PluginFramework.CategoryType.Scene);
                }
                else
                { 
                    if(message == null)
                    {
                        message = string.Format("{0} {1}", kMessageWidth, kMessageHeight);
                    }

                    if(messageMargin == null)
                    {
                        messageMargin = string.Format("{0} {1}", kMessageMarginWidth, kMessageMarginHeight);
                    }

                    // Both strings are split on single spaces, and parts 0 and 1 are read as width
                    // and height. Each value is expected as two space-separated numbers, for
                    // example "400 200".
                    string[] screenParams = message.Split(' ');
                    string[] marginParams = messageMargin.Split(' ');

                    if(!string.IsNullOrEmpty(screenParams[0]) && !string.IsNullOrEmpty(marginParams[0]))
                    {
                        double screenWidth = Convert.ToDouble(screenParams[0]);
                        double marginWidth = Convert.ToDouble(marginParams[0]);

                        // The width must hold both margins plus 135. For example, width 180 with
                        // margin 30 needs 30*2+135 = 195, so 180 is reported as too small.
                        if (screenWidth < ((marginWidth * 2) + 135))
                        {
                            result.Error(String.Format("Club bulletin screen named: \"{0}\" message width is too small", bulletinName), PluginFramework.CategoryType.Scene);
                        }
                    }

                    if(!string.IsNullOrEmpty(screenParams[1]) && !string.IsNullOrEmpty(marginParams[1]))
                    {
                        double screenHeight = Convert.ToDouble(screenParams[1]);
                        double marginHeight = Convert.ToDouble(marginParams[1]);

                        // The height must hold both margins plus 70. For example, height 110 with
                        // margin 25 needs 25*2+70 = 120, so 110 is reported.
                        if (screenHeight < ((marginHeight * 2) + 70))
                        {
                            result.Error(String.Format("Club bulletin screen named: \"{0}\" message height is too small", bulletinName), PluginFramework.CategoryType.Scene);
                        }
                    }
                }
            }

            // Merged only after all bulletins have been checked, and only when no early return
            // happened above.
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.ClubHouse));
        }

        /// <summary>
        /// Applies the same quad test that ordinary screens use, but to every bulletin, whatever
        /// its apply_to_geometry setting.
        /// </summary>
        private void ValidateClubBulletinScreenIsQuad(XmlNode screen, ref PluginResult result)
        {
            string screenName = XmlUtils.GetAttributeValue(screen, "name");

            if (!IsScreenQuad(screen))
            {
                result.Error(String.Format("Club bulletin screen named: \"{0}\" does not have a valid quad shape, this will result in the screen having an unexpected shape in the client", screenName), PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// More than one collisionFileType node is fatal. Each collision node whose scale from
        /// XmlHelper.GetGameObjectScale is not exactly 1 on every axis gets a warning.
        /// </summary>
        private void ValidateCollision(ref PluginResult result)
        {
            IList<XmlNode> collisionFileNodes = XmlHelper.GetNodesByXsiType(m_document, "collisionFileType");
            if (collisionFileNodes.Count > 1)
            {
                result.Fatal("You cannot have more than one collision file in a scene", PluginFramework.CategoryType.Scene);
            }

            foreach (XmlNode collisionNode in collisionFileNodes)
            {
                var scale = XmlHelper.GetGameObjectScale(m_document, collisionNode);
                // The float comparison is exact: any stored value other than 1.0f, even 1.0001,
                // triggers the warning.
                if (scale.X != 1.0f || scale.Y != 1.0f || scale.Z != 1.0f)
                {
                    string collisionName = XmlUtils.GetAttributeValue(collisionNode, "name");
                    string problemMessage = String.Format("The collision file '{0}' has a custom scale applied, this scale will have no effect, collision can only be scaled within Maya", collisionName);
                    result.Warning(problemMessage);
                }
            }
        }

        /// <summary>
        /// Each sceneObjectType node needs a non-empty uuid attribute that contains a uuid-shaped
        /// run. Either failure is fatal and skips the parameter check for that object. Otherwise
        /// the object's parameters are compared with the referenced object definition.
        /// </summary>
        private void ValidateEmbeddedObjects(ref PluginResult result)
        {
            IList<XmlNode> embeddedObjects = XmlHelper.GetNodesByXsiType(m_document, "sceneObjectType");
            foreach (XmlNode embeddedObject in embeddedObjects)
            {
                string embeddedObjectName = XmlUtils.GetAttributeValue(embeddedObject, "name");

                string objectUuid = XmlUtils.GetAttributeValue(embeddedObject, "uuid");
                if (string.IsNullOrEmpty(objectUuid))
                {
                    var message = String.Format("Object \"{0}\" has no referenced object set.", embeddedObjectName);
                    result.Fatal(message, PluginFramework.CategoryType.Scene);
                    continue;
                }

                // The pattern only needs a uuid-shaped run somewhere in the value, so a value with
                // extra text around a valid uuid still passes.
                var match = Regex.Match(objectUuid, ms_uuidPattern);
                if (!match.Success)
                {
                    var message = String.Format("ID of Object \"{0}\" is not a valid format.", embeddedObjectName);
                    result.Fatal(message, PluginFramework.CategoryType.Scene);
                    continue;
                }

                ValidateParameters(embeddedObject, embeddedObjectName, ref result);
            }
        }

        /// <summary>
        /// Looks up the referenced object definition through ObjectManager. An unknown uuid gives a
        /// warning and stops here. Only definitions with an embedded_object component have their
        /// parameters checked, one parameter child at a time.
        /// </summary>
        private void ValidateParameters(XmlNode node, string objectName, ref PluginResult result)
        {
            // Fills the static type map on first use. The Count guard means the Add calls, which
            // throw on duplicate keys, run only once per process.
            if (m_parameterTypeToListType.Count == 0)
            {
                InitialiseParameterTypeDictionary();
            }

            string uuid = XmlUtils.GetAttributeValue(node, "uuid");
            var objectId = new Home.Object.Uuid(uuid);
            
            // ObjectManager resolves the uuid to a definition; a null result means it does not
            // know the referenced object.
            var objectDef = Home.Object.ObjectManager.Instance.GetObject(objectId);
            if(objectDef == null)
            {
                var message = String.Format("Unable to validate Object '{0}' could not find referenced object '{1}', this Object may cause problems in the client", objectName, uuid);
                result.Warning(message);
                return;
            }

            // Objects without this component are accepted without looking at their parameters.
            var embeddedComponent = objectDef.GetComponent("embedded_object");
            if (embeddedComponent != null)
            {
                var parameters = XmlUtils.GetChildren(node, "parameter");
                foreach (XmlNode parameter in parameters)
                {
                    ValidateParameter(parameter, embeddedComponent, objectName, ref result);
                }
            }
        }

        /// <summary>
        /// A parameter is accepted when some bag in the component list for its type has a name
        /// value whose string form equals param_name. A missing or unknown type, a missing list and
        /// no match all give the same warning. For example, type="colour" is not in the map and
        /// always warns.
        /// </summary>
        private void ValidateParameter(XmlNode parameter, Home.Object.ObjectComponent embeddedObjectComponent, string objectName, ref PluginResult result)
        {
            string parameterName = XmlUtils.GetAttributeValue(parameter, "param_name");
            string objectParameterType = XmlUtils.GetAttributeValue(parameter, "type");
            string listName = null;
            if (objectParameterType != null)
            {
                m_parameterTypeToListType.TryGetValue(objectParameterType, out listName);
            }

            // The as-cast gives null when the data is absent or is not an ObjectList, which leaves
            // foundParam false.
            var parameterList = listName == null ? null : embeddedObjectComponent.GetData(listName) as Home.Object.ObjectList;

            bool foundParam = false;
            if (parameterList != null)
            foreach (Home.Object.ObjectBag objectBag in parameterList)
            {
                object value = null;
                objectBag.TryGetValue("name", out value);

                if (value != null)
                {
                    if(parameterName == value.ToString())
                    {
                        foundParam = true;
                        break;
                    }
                }
            }
            
            if(!foundParam)
            {
                var message = "Object '" + objectName + "' contains a parameter '" + parameterName + "' that no longer exists in the referenced object's parameter definitions";

                result.Warning(message, PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// Four parameter kinds are recognised. The values are the list names that
        /// ValidateParameter reads from the embedded_object component.
        /// </summary>
        private void InitialiseParameterTypeDictionary()
        {
            m_parameterTypeToListType.Add("string", "string_parameters");
            m_parameterTypeToListType.Add("bool", "boolean_parameters");
            m_parameterTypeToListType.Add("numeric", "numeric_parameters");
            m_parameterTypeToListType.Add("enum", "enum_parameters");
        }

        /// <summary>
        /// Each entityType with a geometry ref is matched against assets by name, after leading '#'
        /// characters are removed. The first asset with that name decides: scripted=true passes,
        /// and a missing or false scripted attribute is an error. An entity whose ref matches no
        /// asset reports nothing.
        /// </summary>
        private void ValidateEntities(ref PluginResult result)
        {
            IList<XmlNode> entities = XmlHelper.GetNodesByXsiType(m_document, "entityType");
            foreach (XmlNode entity in entities)
            {
                string eventName = XmlUtils.GetAttributeValue(entity, "name");

                XmlNode geometry = XmlUtils.GetChild(entity, "geometry");
                if (geometry != null)
                {
                    string geoTypeRef = XmlUtils.GetAttributeValue(geometry, "ref");
                    if (geoTypeRef != null)
                    {
                        // TrimStart removes every leading '#', unlike the Remove(0, 1) used for
                        // references elsewhere in this class.
                        geoTypeRef = geoTypeRef.TrimStart('#');

                        // find the geoTypeAsset in assets
                        XmlNodeList assets = XmlHelper.GetAllAssets(m_document);
                        foreach (XmlNode asset in assets)
                        {
                            string assetName = XmlUtils.GetAttributeValue(asset, "name");
                            if (assetName != null)
                            {
                                if (geoTypeRef == assetName)
                                {
                                    string scriptedBool = XmlUtils.GetAttributeValue(asset, "scripted");
                                    bool scripted = false;
                                    if (scriptedBool != null)
                                    { 
                                        scripted = bool.Parse(scriptedBool);
                                    }

                                    if (scripted)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // is not scripted
                                        string errorMessage = String.Format("Entity '{0}' references a geometry asset '{1}' which is not set to be scripted, the scripted property for the asset must be set to true", eventName, assetName);
                                        result.Error(errorMessage);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No envMapFileType node in the scene is an error. Each such node without an s:file child
        /// is fatal; the namespace binding works as in ValidateAtmosphereFile.
        /// </summary>
        private void ValidateEnvMap(ref PluginResult result)
        {
            IList<XmlNode> envMapFileNodes = XmlHelper.GetNodesByXsiType(m_document, "envMapFileType");
            if (envMapFileNodes.Count == 0)
            {
                result.Error("Scene has no environment map", PluginFramework.CategoryType.Scene);
            }

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(m_document.NameTable);
            nsmgr.AddNamespace("s", m_document.DocumentElement.Attributes["xmlns"].Value);

            foreach (XmlNode envMapNode in envMapFileNodes)
            {
                XmlNode fileNode = envMapNode.SelectSingleNode("s:file", nsmgr);
                if (fileNode == null)
                {
                    string envMapName = envMapNode.Attributes["name"].Value;
                    result.Fatal(String.Format("Environment Map '{0}' has no file reference", envMapName), PluginFramework.CategoryType.Scene);
                }
            }
        }

        /// <summary>
        /// Sixteen-player game spaces reject club bulletins, video screens, arcade games and
        /// embedded arcade cabinets before the Game16Space post-validation runs. The 32- and
        /// 60-player variants below run the same four checks and differ only in the SceneType they
        /// pass on.
        /// </summary>
        private void ValidateGame16Space(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            ValidateSceneHasNoScreens(ref result);
            ValidateSceneHasNoArcadeGames(ref result);
            ValidateSceneHasNoEmbeddedArcadeCabinets(ref result);
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.Game16Space));
        }

        /// <summary>
        /// Gives one error for the whole scene when any videoScreenType node exists, however many
        /// there are.
        /// </summary>
        private void ValidateSceneHasNoScreens(ref PluginResult result)
        {
            IList<XmlNode> screens = XmlHelper.GetNodesByXsiType(m_document, "videoScreenType");
            if (screens.Count > 0)
            {
                result.Error(String.Format("Screens are not allowed in this scene type"), PluginFramework.CategoryType.Scene);
            }
        }

        private void ValidateGame32Space(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            ValidateSceneHasNoScreens(ref result);
            ValidateSceneHasNoArcadeGames(ref result);
            ValidateSceneHasNoEmbeddedArcadeCabinets(ref result);
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.Game32Space));
        }

        private void ValidateGame60Space(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            ValidateSceneHasNoScreens(ref result);
            ValidateSceneHasNoArcadeGames(ref result);
            ValidateSceneHasNoEmbeddedArcadeCabinets(ref result);
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.Game60Space));
        }

        /// <summary>
        /// Arcade games need a uuid-shaped game attribute and a screen_texture whose ref resolves
        /// to an existing file with an image extension. Mini games (luaGameType) only get the game
        /// attribute check.
        /// </summary>
        private void ValidateGameUuids(ref PluginResult result)
        {
            // Arcade games
            IList<XmlNode> arcadeGames = XmlHelper.GetNodesByXsiType(m_document, "arcadeGameType");
            foreach(XmlNode aGame in arcadeGames)
            {
                string aGameName = XmlUtils.GetAttributeValue(aGame, "name");
                string gameUuid = XmlUtils.GetAttributeValue(aGame, "game");
                if (string.IsNullOrEmpty(gameUuid))
                {
                    var aGameMessage = String.Format("Arcade Game \"{0}\" has no game object set", aGameName);
                    result.Fatal(aGameMessage, PluginFramework.CategoryType.Scene);
                }
                else
                {
                    var match = Regex.Match(gameUuid, ms_uuidPattern);
                    if (!match.Success)
                    {
                        var aGameMessage = String.Format("ID of Arcade Game \"{0}\" is not a valid format.", aGameName);
                        result.Fatal(aGameMessage, PluginFramework.CategoryType.Scene);
                    }
                }

                // check screen texture has been set up
                XmlNode texture = XmlUtils.GetChild(aGame, "screen_texture");
                // This one message covers every missing-texture case: no screen_texture child, an
                // empty ref, an asset with no filename, or a resolved file that is not on disk.
                string noScreenTextureMessage = String.Format("Arcade Game \"{0}\" has no screen texture or file does not exist", aGameName);
                if(texture == null)
                {
                    result.Fatal(noScreenTextureMessage, PluginFramework.CategoryType.Scene);
                }
                else
                {
                    string textureRef = XmlUtils.GetAttributeValue(texture, "ref");

                    if (string.IsNullOrEmpty(textureRef))
                    {
                        result.Fatal(noScreenTextureMessage, PluginFramework.CategoryType.Scene);
                    }
                    else
                    {
                        // GetAssetFilename maps the texture ref to an asset's file; an empty
                        // result means no usable filename was found for that ref.
                        string screenTextureSource = XmlHelper.GetAssetFilename(m_document, textureRef);

                        if (string.IsNullOrEmpty(screenTextureSource))
                        {
                            result.Fatal(noScreenTextureMessage, PluginFramework.CategoryType.Scene);
                        }
                        else
                        {
                            screenTextureSource = Home.Scene.Updater.Converter.SafeResolveResourceRootPath(screenTextureSource, m_resourceRoot);

                            // check that the file exists
                            if (!File.Exists(screenTextureSource))
                            {
                                result.Fatal(noScreenTextureMessage, PluginFramework.CategoryType.Scene);
                            }
                            else
                            {
                                string ext = Path.GetExtension(screenTextureSource);
                                // check it is a supported image format
                                if(ext.ToLower() != ".png" && ext.ToLower() != ".dds" && ext.ToLower() != ".jpg" && ext.ToLower() != ".bmp")
                                {
                                    result.Error(String.Format("Arcade Game \"{0}\" does not have a valid screen texture", aGameName), PluginFramework.CategoryType.Scene);
                                }
                            }
                        }
                    }
                }
            }

            // Simple games
            IList<XmlNode> simpleGames = XmlHelper.GetNodesByXsiType(m_document, "luaGameType");
            foreach(XmlNode sGame in simpleGames)
            {
                string sGameName = XmlUtils.GetAttributeValue(sGame, "name");
                string gameUuid = XmlUtils.GetAttributeValue(sGame, "game");
                if (string.IsNullOrEmpty(gameUuid))
                {
                    var sGameMessage = String.Format("Mini Game \"{0}\" has no game object set", sGameName);
                    result.Fatal(sGameMessage, PluginFramework.CategoryType.Scene);
                }
                else
                {
                    var match = Regex.Match(gameUuid, ms_uuidPattern);
                    if (!match.Success)
                    {
                        var sGameMessage = String.Format("ID of Mini Game \"{0}\" is not a valid format.", sGameName);
                        result.Fatal(sGameMessage, PluginFramework.CategoryType.Scene);
                    }
                }
            }
        }

        /// <summary>
        /// Shared checks that Run adds after every scene-type check: at least one spawnPointType
        /// node must exist, and then the lpid size is checked.
        /// </summary>
        private void ValidateGeneralScene(ref PluginResult result)
        {
            // check for spawnpoints
            IList<XmlNode> spawnpoints = XmlHelper.GetNodesByXsiType(m_document, "spawnPointType");
            if (spawnpoints.Count == 0)
            {
                result.Fatal("There is no spawn point in the scene, there must be at least one.");
            }

            ValidateLpid(ref result);
        }

        /// <summary>
        /// A missing lpid node or empty text skips the check. Otherwise the UTF-8 byte count, not
        /// the character count, must lie between 8 and 32 inclusive.
        /// </summary>
        private void ValidateLpid(ref PluginResult result)
        {
            XmlNode lpidNode = XmlHelper.GetNodeByName(m_document, "lpid");
            if(lpidNode == null || lpidNode.InnerText == string.Empty)
            {
                return;
            }

            int minUnicodeCharactersAllowed = 8;
            int maxUnicodeCharactersAllowed = 32;
            String unicodeString = lpidNode.InnerText;
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            // Example: "home1234" is 8 bytes and passes, and "abc" is 3 bytes and fails the
            // minimum. Sixteen characters that each take 3 bytes in UTF-8 give 48 bytes and fail
            // the maximum.
            int encodedCharacters = encoding.GetByteCount(unicodeString.ToCharArray());

            if (encodedCharacters < minUnicodeCharactersAllowed)
            {
                result.Error(String.Format("The scene's lpid is '{0}' bytes in size but the minimum size allowed is {1}", encodedCharacters, minUnicodeCharactersAllowed));
            }

            if (encodedCharacters > maxUnicodeCharactersAllowed)
            {
                result.Error(String.Format("The scene's lpid is '{0}' bytes in size but the maximum size allowed is {1}", encodedCharacters, maxUnicodeCharactersAllowed));
            }
        }

        /// <summary>
        /// Video spaces only reject club bulletin screens before the Movie post-validation runs;
        /// screens are allowed here.
        /// </summary>
        private void ValidateMovieSpace(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.Movie));
        }

        /// <summary>
        /// Each sitDownGameType node needs at least one direct seat child; otherwise the result is
        /// fatal and names the area.
        /// </summary>
        private void ValidateSeatingAreas(ref PluginResult result)
        {
            IList<XmlNode> seatingAreas = XmlHelper.GetNodesByXsiType(m_document, "sitDownGameType");

            foreach (XmlNode node in seatingAreas)
            {
                IList<XmlNode> seatNodes = XmlUtils.GetChildren(node, "seat");
                if (seatNodes.Count <= 0)
                {
                    result.Fatal(String.Format("Seating area: \"{0}\" does not contain any seats", XmlUtils.GetAttributeValue(node, "name")), PluginFramework.CategoryType.Scene);
                }
            }
        }

        /// <summary>
        /// Runs the shared model check and merges its result. The collected model paths are not
        /// used by this caller.
        /// </summary>
        private void ValidateModels(ref PluginResult result)
        {
            // get nodes by type modelType
            PluginResult modelResult;
            List<string> modelFilePaths;
            GetModelPathsAndValidationResults(m_document, m_resourceRoot, out modelResult, out modelFilePaths);

            result.AddResult(modelResult);
        }

        /// <summary>
        /// Builds a new result and path list. No modelType node at all is fatal. For each model, a
        /// missing geometry child, an empty ref, a ref with no asset filename or a missing file is
        /// fatal and skips that model. Models that pass add their lower-cased source with
        /// everything up to the last resource_root/build/ removed.
        /// </summary>
        internal static void GetModelPathsAndValidationResults(XmlDocument document, string resourceRoot, out PluginResult result, out List<string> modelFilePaths)
        {
            result = new PluginResult();
            modelFilePaths = new List<string>();

            // get nodes by type modelType
            IList<XmlNode> modelNodes = XmlHelper.GetNodesByXsiType(document, "modelType");
            if (modelNodes.Count == 0)
            {
                result.Fatal("The scene does not contain a model file.", PluginFramework.CategoryType.Scene);
            }
            else
            {
                // for each model check:
                // geometry reference
                foreach (XmlNode model in modelNodes)
                {
                    string modelName = XmlUtils.GetAttributeValue(model, "name");

                    // avoid null reference exception for name
                    if (modelName == null)
                    {
                        modelName = "";
                    }

                    XmlNode geoNode = XmlUtils.GetChild(model, "geometry");
                    if (geoNode == null)
                    {
                        result.Fatal(string.Format("Model \"{0}\" does not have a geometry reference", modelName));
                        continue;
                    }

                    // geometry reference can not be empty, is there a geo-asset with this name?
                    string geoRef = XmlUtils.GetAttributeValue(geoNode, "ref");
                    if (String.IsNullOrEmpty(geoRef))
                    {
                        result.Fatal(String.Format("Model \"{0}\" does not have a geometry reference", modelName));
                        continue;
                    }

                    string modelFileSource = XmlHelper.GetAssetFilename(document, geoRef);
                    if (String.IsNullOrEmpty(modelFileSource))
                    {
                        result.Fatal(String.Format("Model \"{0}\" does not have a valid geometry reference", modelName));
                        continue;
                    }

                    // resourceRoot is given in backslashes, so we must use .replace instead of pathutils's ReplaceExactCasedInsensitive which uses $ regex
                    const string kBuildFolder = "resource_root/build/";
                    // Resolves the path against resourceRoot and wraps it in a Uri, so that
                    // LocalPath gives a file-system path for File.Exists.
                    Uri modelFilePath = new Uri(Home.Scene.Updater.Converter.SafeResolveResourceRootPath(modelFileSource, resourceRoot));
                    if (!File.Exists(modelFilePath.LocalPath))
                    {
                        result.Fatal(String.Format("File \"{0}\" does not exist", modelFilePath.LocalPath));
                        continue;
                    }

                    // remove everything up to build folder (e.g. h:/alpha/rendering/life/build/...)
                    string modelFilePathNoBuild = Regex.Replace(modelFileSource.ToLower(), ".+" + kBuildFolder, "");
                    modelFilePaths.Add(modelFilePathNoBuild);
                }
            }
        }

        /// <summary>
        /// Checks ATGParticleEffectType nodes together with every particle element in the scene
        /// namespace. Each one needs an efx_filename child, or an error is reported. None may have
        /// an ancestor whose xsi:type is entityType; that case is fatal.
        /// </summary>
        private void ValidateParticle(ref PluginResult result)
        {
            IList<XmlNode> particles = XmlHelper.GetNodesByXsiType(m_document, "ATGParticleEffectType");
            XmlNodeList particleList = m_document.GetElementsByTagName("particle", PluginConfiguration.SceneNamespace);
            foreach (XmlNode particleNode in particleList)
            {
                // Appending requires the list from GetNodesByXsiType to accept additions. A node
                // found by both queries is checked twice.
                particles.Add(particleNode);
            }

            foreach (XmlNode particle in particles)
            {
                string particleName = XmlUtils.GetAttributeValue(particle, "name");

                if (XmlUtils.GetChild(particle, "efx_filename") == null)
                {
                    result.Error(string.Format("Particle Effect \"{0}\" doesn't have a filename", particleName), PluginFramework.CategoryType.Scene);
                }

                // Climb the tree to see if it's parented under an entity
                XmlNode parent = particle.ParentNode;
                // The walk stops at the Document node, so it visits every ancestor up to the root
                // element. The break limits each particle to one report.
                while (parent.NodeType != XmlNodeType.Document)
                {
                    string parentType = XmlUtils.GetAttributeValue(parent, "xsi:type");
                    if (parentType == "entityType")
                    {
                        result.Fatal(String.Format("Particle object: \"{0}\" is parented under another entity. This feature is not supported.", particleName), PluginFramework.CategoryType.Scene);
                        break;
                    }
                    parent = parent.ParentNode;
                }
            }
        }

        /// <summary>
        /// Personal video spaces reject furniture objects and club bulletins, then add the
        /// PersonalVideo post-validation.
        /// </summary>
        private void ValidatePersonalMovieSpace(ref PluginResult result)
        {
            IList<XmlNode> embeddedObjects = XmlHelper.GetNodesByXsiType(m_document, "sceneObjectType");
            foreach(XmlNode embeddedObject in embeddedObjects)
            {
                string embeddedObjectName = XmlUtils.GetAttributeValue(embeddedObject, "name");

                ValidateEmbeddedInSpace(embeddedObject, embeddedObjectName, "personal", ref result);
            }

            ValidateSceneHasNoClubScreens(ref result);
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.PersonalVideo));
        }

        /// <summary>
        /// Personal spaces without video also reject video screens, and they pass their own space
        /// name into the furniture message.
        /// </summary>
        private void ValidatePersonalNoVideoSpace(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            ValidateSceneHasNoScreens(ref result);

            // Check for embedded objects
            IList<XmlNode> embeddedObjects = XmlHelper.GetNodesByXsiType(m_document, "sceneObjectType");
            foreach (XmlNode embeddedObject in embeddedObjects)
            {
                string embeddedObjectName = XmlUtils.GetAttributeValue(embeddedObject, "name");

                ValidateEmbeddedInSpace(embeddedObject, embeddedObjectName, "personal (no video)", ref result);
            }

            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.PersonalNoVideo));
        }

        /// <summary>
        /// Personal spaces reject furniture objects and club bulletins only. Screens, arcade games
        /// and cabinets are not checked here.
        /// </summary>
        private void ValidatePersonalSpace(ref PluginResult result)
        {
            // Check for embedded objects
            IList<XmlNode> embeddedObjects = XmlHelper.GetNodesByXsiType(m_document, "sceneObjectType");
            foreach(XmlNode embeddedObject in embeddedObjects)
            {
                string embeddedObjectName = XmlUtils.GetAttributeValue(embeddedObject, "name");

                ValidateEmbeddedInSpace(embeddedObject, embeddedObjectName, "personal", ref result);
            }

            ValidateSceneHasNoClubScreens(ref result);

            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.Personal));
        }

        /// <summary>
        /// Compares every ordered pair of distinct pictureHookType nodes. A pair that is too close
        /// is stored as name mapped to the other name, so the reverse pair is skipped when the
        /// outer loop reaches the second hook. Only one partner is kept per name, so a hook that is
        /// close to several others keeps only its latest partner, and its earlier pairs can be
        /// reported in both orders.
        /// </summary>
        private void ValidatePictureHooks(ref PluginResult result)
        {
            var errorPairs = new Dictionary<string, string>();

            IList<XmlNode> pictureHooks = XmlHelper.GetNodesByXsiType(m_document, "pictureHookType");
            foreach(XmlNode pictureHookA in pictureHooks)
            {
                string pictureHookName = XmlUtils.GetAttributeValue(pictureHookA, "name");
                foreach(XmlNode pictureHookB in pictureHooks)
                {
                    // Reference equality skips comparing a hook with itself.
                    if(pictureHookA == pictureHookB)
                    {
                        continue;
                    }

                    string otherName = XmlUtils.GetAttributeValue(pictureHookB, "name");
                    // if (pictureHookA name, pictureHookB name) doesn't exist in errorPairs then (pictureHookB name, pictureHookA name) will reverse it in errorPairs dictionary

                    // check we haven't already checked these two
                    if (errorPairs.ContainsKey(otherName) && errorPairs[otherName] == pictureHookName)
                    {
                        continue;
                    } 

                    // check the distance
                    bool positionValid = PictureHookPositionValid(pictureHookA, pictureHookB);
                    if(!positionValid)
                    {
                        errorPairs[pictureHookName] = otherName;
                        var errorMessage = string.Format("Picture hook '{0}' is within 1cm of picture hook '{1}', all picture hooks must be at least 1cm apart", pictureHookName, otherName);
                        result.Error(errorMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the straight-line distance between the two translations from XmlHelper
        /// is at least the minimum. For example, (0,0,0) and (0,0,0.005) are 0.005 apart, below
        /// 0.01, so the pair is invalid.
        /// </summary>
        private bool PictureHookPositionValid(XmlNode pictureHookA, XmlNode pictureHookB)
        {
            // get the position
            Vec3F positionA = XmlHelper.GetGameObjectTranslation(m_document, pictureHookA);

            // get the position
            Vec3F positionB = XmlHelper.GetGameObjectTranslation(m_document, pictureHookB);

            // subtract one from the other and the length will give you the distance
            float distance = Vec3F.Distance(positionA, positionB);

            // if less than x', then the position isn't valid (to be 100% accurate it should be the euclidean tangent between the oriented bounding boxes)
            return distance >= m_minimumDistance;
        }

        /// <summary>
        /// Checks every prop twice, once for its geometry child and once for its collision child,
        /// using the same rules.
        /// </summary>
        private void ValidateProps(ref PluginResult result)
        {
            ValidatePropAsset("geometry", ref result);
            ValidatePropAsset("collision", ref result);
        }

        /// <summary>
        /// A prop without the given child passes. An empty ref on that child is an error. Otherwise
        /// the ref's first character is dropped, and an asset with that name must exist and have
        /// scripted=true.
        /// </summary>
        private void ValidatePropAsset(string property, ref PluginResult result)
        {
            IList<XmlNode> props = XmlHelper.GetNodesByXsiType(m_document, "propType");
            foreach (XmlNode prop in props)
            {
                string propName = XmlUtils.GetAttributeValue(prop, "name");

                XmlNode propAssetNode = XmlUtils.GetChild(prop, property);
                if(propAssetNode != null)
                {
                    string propAssetName = XmlUtils.GetAttributeValue(propAssetNode, "ref");
                    if (string.IsNullOrEmpty(propAssetName))
                    {
                        result.Error(string.Format("The {0} asset for the prop '{1}' is not set", property, propName));
                        continue;
                    }
                    // For example, "#chairGeo" becomes "chairGeo" before the lookup.
                    propAssetName = propAssetName.Remove(0, 1);

                    // get the geo nodes
                    XmlNode foundAsset = XmlHelper.FindAsset((asset => 
                    {
                        string name = XmlUtils.GetAttributeValue(asset, "name");
                        if(name == propAssetName)
                        {
                            return true;
                        }
                        return false;
                    }), m_document);

                    if (foundAsset == null)
                    {
                        var errorMessage = string.Format("The {0} asset '{1}' for the prop '{2}' could not be found in the asset list, check that this asset is included in the scene", property, propAssetName, propName);
                        result.Error(errorMessage);
                    }
                    else
                    {
                        string scriptedBool = XmlUtils.GetAttributeValue(foundAsset, "scripted");
                        // A missing scripted attribute counts as false, and bool.Parse throws on
                        // any text other than true or false.
                        if (scriptedBool == null || bool.Parse(scriptedBool) == false)
                        {
                            var errorMessage = string.Format("The {0} asset '{1}' for the prop '{2}' must have its scripted property set to true, only scripted assets can be used by props", property, propAssetName, propName);
                            result.Error(errorMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public spaces without video get the same four content checks as the game spaces,
        /// followed by the PublicNoVideo post-validation.
        /// </summary>
        private void ValidatePublicNoVideoSpace(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);
            ValidateSceneHasNoScreens(ref result);
            ValidateSceneHasNoArcadeGames(ref result);
            ValidateSceneHasNoEmbeddedArcadeCabinets(ref result);
            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.PublicNoVideo));
        }

        /// <summary>
        /// Public spaces only reject club bulletins before the Public post-validation runs.
        /// </summary>
        private void ValidatePublicSpace(ref PluginResult result)
        {
            ValidateSceneHasNoClubScreens(ref result);

            result.AddResult(PostValidate.RunEnvironment(m_document, m_resourceRoot, SceneType.Public));
        }

        /// <summary>
        /// Looks for the converted scene file next to the input, using the extension from
        /// SceneConverter.SceneExtension. If the file is absent the method returns without a
        /// report. Otherwise its size is checked against a 512 megabyte limit at error severity,
        /// and the log entries are copied into the result.
        /// </summary>
        private void ValidateSceneFile(ref PluginResult result, string fullInputFilePath)
        {
            string fullSceneFile = Path.ChangeExtension(fullInputFilePath, SceneConverter.SceneExtension);
            // check it already exits (if it doesn't the export warning will catch it.
            if (!File.Exists(fullSceneFile))
            {
                return;
            }

            FileInfo fs = new FileInfo(fullSceneFile);
            LogEntries entries = ValidateCommon.ValidateSingleFilesize(fs, LogSeverity.Error, DccValidationLib.FileSize.FileSizeUnit.Megabyte, 512, "Scene File Size");
            PostValidate.AddToPluginResult(result, entries, PluginFramework.CategoryType.Scene);
        }

        #endregion

        #region Constructors ---------------------------------------------------
        /// <summary>
        /// Registers one PluginComponent for each ComponentKey value, with a display name and a
        /// description. Every enum value is registered exactly once.
        /// </summary>
        public SceneValidator()
        {
            RegisterComponent(new PluginComponent(ComponentKey.kAgeRating, "Age Rating Data", "Check that the scene contains age rating data."));
            RegisterComponent(new PluginComponent(ComponentKey.kEnvironmentMap, "Environment Maps", "Check that the scene has a valid environment map."));
            RegisterComponent(new PluginComponent(ComponentKey.kParticleEffect, "Particle Effects", "Check that particle objects are correctly set up."));
            RegisterComponent(new PluginComponent(ComponentKey.kScreens, "Screens", "Check that screen objects are correctly set up."));
            RegisterComponent(new PluginComponent(ComponentKey.kSdc, "Scene Description File", "Check that the Scene Description File exists and is properly filled out."));
            RegisterComponent(new PluginComponent(ComponentKey.kSoundBanks, "Sound Banks", "Check that all referenced sounds are contained in a referenced SoundBank. Check that SoundBank objects contain a file reference."));
            RegisterComponent(new PluginComponent(ComponentKey.kSoundZones, "Sound Zones", "Check that the number of sound zones does not exceed the maximum"));
            RegisterComponent(new PluginComponent(ComponentKey.kGames, "Arcade & Mini-Games", "Checks that arcade and mini-games are correctly set up"));
            RegisterComponent(new PluginComponent(ComponentKey.kSeats, "Seating Areas", "Checks that all seating areas contain at least one seat"));
            RegisterComponent(new PluginComponent(ComponentKey.kModels, "Models", "Checks that all models have valid geometry references"));
            RegisterComponent(new PluginComponent(ComponentKey.kTriggers, "Triggers", "Checks that all triggers have valid attributes"));
            RegisterComponent(new PluginComponent(ComponentKey.kCollision, "Collision", "Checks the number of collision files in a scene"));
            RegisterComponent(new PluginComponent(ComponentKey.kPersonalSpace, "PersonalSpace", "Checks that scene is suitable to be a personal space"));
            RegisterComponent(new PluginComponent(ComponentKey.kEmbeddedObjects, "Objects", "Checks that Objects in scenes are valid"));
            RegisterComponent(new PluginComponent(ComponentKey.kScripting, "Scripting", "Checks that scripting related assets and objects are valid"));
            RegisterComponent(new PluginComponent(ComponentKey.kAsset, "Assets", "Checks that assets in a scene are valid"));
            RegisterComponent(new PluginComponent(ComponentKey.kClubHouse, "ClubHouse", "Checks that scene is suitable to be a club house"));
            RegisterComponent(new PluginComponent(ComponentKey.kPublicSpace, "Public Space", "Checks that scene is suitable to be a public space"));
            RegisterComponent(new PluginComponent(ComponentKey.kSceneFile, "Scene File", "Checks that scene file size."));
            RegisterComponent(new PluginComponent(ComponentKey.kEntities, "Entities", "Checks that the entities in scenes are valid"));
            RegisterComponent(new PluginComponent(ComponentKey.kPictureHooks, "Picture Hooks", "Checks that the picture hooks in a scene are valid"));
            RegisterComponent(new PluginComponent(ComponentKey.kAtmosphereFile, "Atmosphere File", "Check that the atmosphere file is valid."));
            RegisterComponent(new PluginComponent(ComponentKey.kGame16Space, "GameSpace 16 players", "Checks that scene is suitable to be a 16 player game space"));
            RegisterComponent(new PluginComponent(ComponentKey.kGame32Space, "GameSpace 32 players", "Checks that scene is suitable to be a 32 player game space"));
            RegisterComponent(new PluginComponent(ComponentKey.kGame60Space, "GameSpace 60 players", "Checks that scene is suitable to be a 60 player game space"));
            RegisterComponent(new PluginComponent(ComponentKey.kVideoSpace, "VideoSpace", "Checks that scene is suitable to be a video space"));
            RegisterComponent(new PluginComponent(ComponentKey.kPublicNoVideo, "Public No Video", "Checks that scene is suitable to be a public no video space"));
            RegisterComponent(new PluginComponent(ComponentKey.kPersonalVideoSpace, "Personal Video Space", "Checks that scene is suitable to be a personal video space"));
            RegisterComponent(new PluginComponent(ComponentKey.kPersonalNoVideo, "Personal No Video", "Checks that scene is suitable to be a personal no video space"));
            RegisterComponent(new PluginComponent(ComponentKey.kArcadeSpace, "Arcade Space", "Checks that scene is suitable to be an arcade space"));
            RegisterComponent(new PluginComponent(ComponentKey.kProps, "Props", "Checks that the props in a scene are valid"));
        }
        #endregion

        #region Public methods -------------------------------------------------

        /// <summary>
        /// If at least one component is requested, loads the scene and runs each requested rule
        /// group in the order written below, whatever order the list has. With an empty list the
        /// input file is never opened, and an empty result is returned.
        /// </summary>
        public override PluginResult Run(string inputPath, string resourceRoot, List<object> components)
        {
            PluginResult result = new PluginResult();

            m_resourceRoot = resourceRoot;
            // Appends a backslash when the root ends in neither a slash nor a backslash, so C:\res
            // becomes C:\res\. Resolved asset paths are built from this value.
            if (!m_resourceRoot.EndsWith("/") && !m_resourceRoot.EndsWith("\\"))
            {
                m_resourceRoot = m_resourceRoot + "\\";
            }

            if (components.Count > 0)
            {
                // The scene is loaded only here, once per Run. XmlDocument.Load throws on a
                // missing file or malformed XML before any rule has run.
                SetupXml(inputPath);

                if (components.Contains(ComponentKey.kAgeRating))
                {
                    ValidateAgeRating(ref result);
                }

                if (components.Contains(ComponentKey.kEnvironmentMap))
                {
                    ValidateEnvMap(ref result);
                }

                if (components.Contains(ComponentKey.kParticleEffect))
                {
                    ValidateParticle(ref result);
                }

                if (components.Contains(ComponentKey.kScreens))
                {
                    ValidateScreens(ref result);
                }

                if (components.Contains(ComponentKey.kSdc))
                {
                    ValidateSdc(inputPath, ref result);
                }

                if (components.Contains(ComponentKey.kSoundBanks))
                {
                    ValidateSoundBanks(ref result);
                }

                if (components.Contains(ComponentKey.kSoundZones))
                {
                    ValidateSoundZones(ref result);
                }

                if (components.Contains(ComponentKey.kGames))
                {
                    ValidateGameUuids(ref result);
                }

                if (components.Contains(ComponentKey.kSeats))
                {
                    ValidateSeatingAreas(ref result);
                }

                // Model checks are skipped when the personal, club house or public space key is
                // also requested.
                if (components.Contains(ComponentKey.kModels) &&
                    (!components.Contains(ComponentKey.kPersonalSpace) && !components.Contains(ComponentKey.kClubHouse) && !components.Contains(ComponentKey.kPublicSpace)))
                {
                    ValidateModels(ref result);
                }

                if (components.Contains(ComponentKey.kTriggers))
                {
                    ValidateTriggers(ref result);
                }

                if (components.Contains(ComponentKey.kCollision))
                {
                    ValidateCollision(ref result);
                }

                // Each scene-type key adds its own checks followed by ValidateGeneralScene. When
                // several scene-type keys are requested, the spawn point and lpid checks run and
                // report once per key.
                if (components.Contains(ComponentKey.kPersonalSpace))
                {
                    ValidatePersonalSpace(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kEmbeddedObjects))
                {
                    ValidateEmbeddedObjects(ref result);
                }

                if (components.Contains(ComponentKey.kScripting))
                {
                    ValidateScripting(ref result);
                }

                if (components.Contains(ComponentKey.kAsset))
                {
                    ValidateAsset(ref result);
                }

                if (components.Contains(ComponentKey.kClubHouse))
                {
                    ValidateClubHouse(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kPublicSpace))
                {
                    ValidatePublicSpace(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kSceneFile))
                {
                    ValidateSceneFile(ref result, inputPath);
                }

                if (components.Contains(ComponentKey.kEntities))
                {
                    ValidateEntities(ref result);
                }

                if (components.Contains(ComponentKey.kPictureHooks))
                {
                    ValidatePictureHooks(ref result);
                }

                if (components.Contains(ComponentKey.kProps))
                {
                    ValidateProps(ref result);
                }

                if (components.Contains(SceneValidator.ComponentKey.kAtmosphereFile))
                {
                    ValidateAtmosphereFile(ref result);
                }

                if (components.Contains(ComponentKey.kGame16Space))
                {
                    ValidateGame16Space(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kGame32Space))
                {
                    ValidateGame32Space(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kGame60Space))
                {
                    ValidateGame60Space(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kVideoSpace))
                {
                    ValidateMovieSpace(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kPublicNoVideo))
                {
                    ValidatePublicNoVideoSpace(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kPersonalVideoSpace))
                {
                    ValidatePersonalMovieSpace(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kPersonalNoVideo))
                {
                    ValidatePersonalNoVideoSpace(ref result);
                    ValidateGeneralScene(ref result);
                }

                if (components.Contains(ComponentKey.kArcadeSpace))
                {
                    ValidateArcadeSpace(ref result);
                    ValidateGeneralScene(ref result);
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces any document from an earlier Run with a new one loaded from inputFile.
        /// </summary>
        private void SetupXml(string inputFile)
        {
            m_document = new XmlDocument();
            m_document.Load(inputFile);
        }
        #endregion

        #region Screens ---------------------------------------------------------
        /// <summary>
        /// The order matters. The dictionary is reset first, then screen links are read for video
        /// channel IDs and screen types. Screens are then checked against those IDs, the sound zone
        /// warning uses the matches, and geometry screens read the types collected in the first
        /// step.
        /// </summary>
        private void ValidateScreens(ref PluginResult result)
        {
            m_screenTypeDic = new Dictionary<string, string>();
            List<string> videoChannels = ValidateScreenLinks(ref result);
            List<string> validVideoScreens = ValidateScreenData(ref result, videoChannels);
            CheckForSoundZones(ref result, validVideoScreens);
            ValidateGeometryScreens(ref result);
        }

        /// <summary>
        /// Warns only when at least one scene screen uses a VIDEO channel from the links files and
        /// the scene has no soundZone2Type node.
        /// </summary>
        private void CheckForSoundZones(ref PluginResult result, List<string> videoScreens)
        {
            if (videoScreens.Count > 0)
            {
                IList<XmlNode> soundZones = XmlHelper.GetNodesByXsiType(m_document, "soundZone2Type");
                if (soundZones.Count == 0)
                {
                    result.Warning("No sound zone found, this may result in a video screen playing without sound.");
                }
            }
        }

        /// <summary>
        /// Warns when screens exist but there is no screen links object. Each screenLinksFileType
        /// needs a file child with a ref, and that asset's file is loaded. Every SCREEN element in
        /// it is read: IDs whose TYPE text is exactly VIDEO are returned, and every ID is stored
        /// with its TYPE in m_screenTypeDic.
        /// </summary>
        private List<string> ValidateScreenLinks(ref PluginResult result)
        {
            IList<XmlNode> screens = XmlHelper.GetNodesByXsiType(m_document, "videoScreenType");
            IList<XmlNode> screenLinksNodes = XmlHelper.GetNodesByXsiType(m_document, "screenLinksFileType");
            List<string> videoChannels = new List<string>();

            // if we have screen nodes but no screen links nodes then throw a warning
            if (screens.Count > 0 && screenLinksNodes.Count == 0)
            {
                result.Warning(String.Format("Scene contains a screen but no screen links file, a screen links file is required to set the content which a screen displays"), PluginFramework.CategoryType.Scene);
            }

            foreach (XmlNode node in screenLinksNodes)
            {
                XmlNode file = XmlUtils.GetChild(node, "file");
                if (file == null)
                {
                    result.Error(String.Format("Screen Links object {0} has no file reference", XmlUtils.GetAttributeValue(node, "name")), PluginFramework.CategoryType.Scene);
                }
                else
                {
                    string fileTypeRef = XmlUtils.GetAttributeValue(file, "ref");
                    if (String.IsNullOrEmpty(fileTypeRef))
                    {
                        result.Error(String.Format("Screen Links object {0} has no file reference ", XmlUtils.GetAttributeValue(node, "name")), PluginFramework.CategoryType.Scene);
                    }
                    else
                    {
                        string screenLinkSource = XmlHelper.GetAssetFilename(m_document, fileTypeRef).ToLower().Replace("file:///resource_root/build/", m_resourceRoot);
                        screenLinkSource = screenLinkSource.Replace("file://resource_root/build/", m_resourceRoot);
                        XmlDocument screenLinksDocument = new XmlDocument();
                        try
                        {
                            screenLinksDocument.Load(screenLinkSource);
                            XmlNodeList videoScreens = screenLinksDocument.DocumentElement.SelectNodes("//SCREEN");
                            foreach(XmlNode videoScreen in videoScreens)
                            {
                                XmlNode screenTypeNode = videoScreen.SelectSingleNode("TYPE");

                                // The comparison is case-sensitive, so a TYPE of "video" in lower
                                // case is not treated as a video channel.
                                if(screenTypeNode != null && screenTypeNode.InnerText == "VIDEO")
                                {
                                    string screenId = videoScreen.Attributes["ID"].Value;
                                    videoChannels.Add(screenId);
                                }
                                // Dictionary.Add throws on a repeated ID, and a SCREEN without a
                                // TYPE child fails on InnerText. Either failure is caught below
                                // and reported as an error, and it stops reading that file;
                                // entries added before it remain.
                                m_screenTypeDic.Add(videoScreen.Attributes["ID"].Value, screenTypeNode.InnerText);
                            }
                        }
                        catch (Exception e)
                        {
                            // Catches any load or parse failure for this links file, reports it
                            // with its path, and goes on to the next links object.
                            string errorMessage = string.Format("Error in screen links file '{0}' {1}: {2}", screenLinkSource, e.Message, e.StackTrace);
                            result.Error(errorMessage, PluginFramework.CategoryType.Scene);
                        }
                    }
                }
            }
            return videoChannels;
        }

        /// <summary>
        /// Runs the ID check and the quad check on each videoScreenType node. Returns the screen
        /// IDs that match a video channel; an ID shared by several screens appears once per screen.
        /// </summary>
        private List<string> ValidateScreenData(ref PluginResult result, List<string> videoChannels)
        {
            IList<XmlNode> screenNodes = XmlHelper.GetNodesByXsiType(m_document, "videoScreenType");

            List<string> validVideos = new List<string>();
            foreach (XmlNode screen in screenNodes)
            {
                ValidateScreenId(screen, ref result, videoChannels, ref validVideos);
                ValidateScreenIsQuad(screen, ref result);
            }

            return validVideos;
        }

        /// <summary>
        /// An empty screenId is an error. Otherwise the ID is kept only if it is in videoChannels,
        /// and a non-matching ID gets no report.
        /// </summary>
        private void ValidateScreenId(XmlNode screen, ref PluginResult result, List<string> videoChannels, ref List<string> validVideoScreens)
        {
            string screenName = XmlUtils.GetAttributeValue(screen, "name");
            string screenId = XmlUtils.GetAttributeValue(screen, "screenId");

            if (String.IsNullOrEmpty(screenId))
            {
                result.Error(String.Format("Screen \"{0}\" doesn't have a value for Screen ID.", screenName), PluginFramework.CategoryType.Scene);
                return;
            }

            if (videoChannels.Contains(screenId))
            {
                validVideoScreens.Add(screenId);
            }
        }

        /// <summary>
        /// Handles screens whose apply_to_geometry is present and not "false" (compared
        /// case-insensitively). It checks that the linked screen type is IMAGES or VIDEO, and that
        /// the named material exists in the geometry of the model chosen by model_index. A missing
        /// screenId, or one that is not in m_screenTypeDic, skips the type check.
        /// </summary>
        private void ValidateGeometryScreens(ref PluginResult result)
        {
            IList<XmlNode> screens = XmlHelper.GetNodesByXsiType(m_document, "videoScreenType");
            foreach(XmlNode screen in screens)
            {
                string applyToGeometry = XmlUtils.GetAttributeValue(screen, "apply_to_geometry");
                if(applyToGeometry != null && applyToGeometry.ToLower() != "false")
                {
                    string screenId = XmlUtils.GetAttributeValue(screen, "screenId");

                    if (!String.IsNullOrEmpty(screenId) && m_screenTypeDic.ContainsKey(screenId))
                    {
                        string screenType = m_screenTypeDic[screenId].ToLower();
                        // The type is lower-cased, so IMAGES, Images and images all pass.
                        if (screenType != "images" && screenType != "video")
                        {
                            result.Error("Geometry screens type must be IMAGES or VIDEO only");
                        }
                    }

                    string material = XmlUtils.GetAttributeValue(screen, "material");
                    int modelIndex = ValidateScreenModelIndex(screen, ref result);
                    // The material check needs both a material attribute and a valid model index.
                    // A value of -1 means ValidateScreenModelIndex has already reported the
                    // problem.
                    if (material != null && modelIndex != -1)
                    {
                        // The index counts modelType nodes in the order GetNodesByXsiType returns
                        // them, which is the same list used to validate the index.
                        IList<XmlNode> models = XmlHelper.GetNodesByXsiType(m_document, "modelType");
                        XmlNode model = models[modelIndex];

                        if(model != null)
                        {
                            XmlNode geometryModelAsset = GetGeometryModelAsset(model);

                            if (geometryModelAsset != null)
                            {
                                XmlDocument atgiFile = GetGeometryAtgiFile(geometryModelAsset);

                                // A null ATGI document from GetGeometryAtgiFile makes
                                // MaterialInAtgi return false. An unreadable model file is
                                // therefore reported with the missing-material warning.
                                bool foundMatch = MaterialInAtgi(material, atgiFile);
                                if(!foundMatch)
                                {
                                    string screenName = XmlUtils.GetAttributeValue(screen, "name");
                                    string assetName = XmlUtils.GetAttributeValue(geometryModelAsset, "name");

                                    string resultMessage = "Screen '{0}' references a material '{1}' which can not be found in the scene's model '{2}'";
                                    result.Warning(String.Format(resultMessage, screenName, material, assetName));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// model_index defaults to 0 when absent and is otherwise parsed with int.Parse. An index
        /// at or beyond the number of modelType nodes is an error and returns -1; for example,
        /// index 2 in a scene with 2 models is reported.
        /// </summary>
        private int ValidateScreenModelIndex(XmlNode screen, ref PluginResult result)
        {
            string indexStr = XmlUtils.GetAttributeValue(screen, "model_index");
            int i = 0;
            if(indexStr != null)
            {
                i = int.Parse(indexStr);
            }

            IList<XmlNode> models = XmlHelper.GetNodesByXsiType(m_document, "modelType");
            if(i >= models.Count)
            {
                string screenName = XmlUtils.GetAttributeValue(screen, "name");
                string resultMessage = "Screen '{0}' references a material within a model with index '{1}' but the scene only contains '{2}' models";
                result.Error(String.Format(resultMessage, screenName, i, models.Count));
                return -1;
            }

            return i;
        }

        /// <summary>
        /// Finds the asset whose type is geometry and whose name equals the model's geometry ref
        /// with leading '#' removed. Returns null when nothing matches or the model has no geometry
        /// ref.
        /// </summary>
        private XmlNode GetGeometryModelAsset(XmlNode model)
        {
            // get the geo name 
            XmlNode geometry = XmlUtils.GetChild(model, "geometry");
            string geometryReference = null;
            if (geometry != null)
            {
                geometryReference = XmlUtils.GetAttributeValue(geometry, "ref");
                if (geometryReference != null)
                {
                    geometryReference = geometryReference.TrimStart('#');
                }
            }

            // get the geo nodes
            XmlNode modelAsset = XmlHelper.FindAsset((asset =>
            {
                string type = XmlUtils.GetAttributeValue(asset, "type");
                if (type == null || type != "geometry")
                {
                    return false;
                }
                string name = XmlUtils.GetAttributeValue(asset, "name");
                if (name == null || name != geometryReference)
                {
                    return false;
                }
                return true;
            }), m_document);

            return modelAsset;
        }

        /// <summary>
        /// Turns the asset source into a path under the build folder and normalizes it. It then
        /// asks Home.Object.Utilities for the matching source model path and loads that file as
        /// XML. Any exception while loading returns null instead of propagating.
        /// </summary>
        private XmlDocument GetGeometryAtgiFile(XmlNode modelAsset)
        {
            string source = XmlUtils.GetAttributeValue(modelAsset, "source");
            source = source.ToLower().Replace("file:///resource_root/build/", string.Empty);
            source = source.Replace("file://resource_root/build/", string.Empty);

            source = Path.Combine(PathUtils.GetBuildFolder(), source);
            source = PathUtils.GetComparablePath(source);

            source = Home.Object.Utilities.GetSourcePathForModel(source);

            XmlDocument atgiFile = null;
            try
            {
                atgiFile = new XmlDocument();
                atgiFile.Load(source);
            }
            catch
            {
                return null;
            }

            return atgiFile;
        }

        /// <summary>
        /// Looks for a material element directly under the ATG root whose name attribute equals
        /// material exactly, case included. A null document returns false.
        /// </summary>
        private bool MaterialInAtgi(string material, XmlDocument atgiDocument)
        {
            if (atgiDocument != null)
            {
                string xmlns = atgiDocument.DocumentElement.Attributes["xmlns"].Value;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(atgiDocument.NameTable);
                nsmgr.AddNamespace("atg", xmlns);

                // The root element's default namespace is bound to prefix atg, so the XPath can
                // name the namespaced elements.
                XmlNodeList materials = atgiDocument.SelectNodes("/atg:ATG/atg:material/@name", nsmgr);
                foreach (XmlNode materialName in materials)
                {
                    if (materialName.Value == material)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only screens drawn as their own quad are checked: apply_to_geometry missing or exactly
        /// "false". This comparison is case-sensitive while ValidateGeometryScreens lower-cases the
        /// value, so a value such as "False" is handled by both methods.
        /// </summary>
        private void ValidateScreenIsQuad(XmlNode screen, ref PluginResult result)
        {
            string screenName = XmlUtils.GetAttributeValue(screen, "name");

            string applyToGeometry = XmlUtils.GetAttributeValue(screen, "apply_to_geometry");
            if (applyToGeometry == null || applyToGeometry == "false")
            {
                if (!IsScreenQuad(screen))
                {
                    result.Error(String.Format("Screen \"{0}\" does not have a valid quad shape, this will result in the screen having an unexpected shape in the client", screenName), PluginFramework.CategoryType.Scene);
                }
            }
        }

        /// <summary>
        /// Reads the point children whose index attribute is 0 to 3 and whose text has the form "x
        /// y z". They are passed to PointUtils.PointsFormQuad in index order 2, 0, 1, 3. Only a
        /// screen with exactly four points is tested; any other count returns true, so such screens
        /// never report a shape error.
        /// </summary>
        private bool IsScreenQuad(XmlNode screen)
        {
            // Check if flat geometry.
            IList<XmlNode> points = XmlUtils.GetChildren(screen, "point");
            Vec3F point1 = new Vec3F();
            Vec3F point2 = new Vec3F();
            Vec3F point3 = new Vec3F();
            Vec3F point4 = new Vec3F();
            if (points.Count == 4)
            {
                foreach (XmlNode point in points)
                {
                    // Int32.Parse and float.Parse throw on missing or non-numeric text, and
                    // float.Parse follows the current culture's decimal separator.
                    int pointIndex = Int32.Parse(XmlUtils.GetAttributeValue(point, "index"));
                    string[] coords = point.InnerText.Split(' ');
                    if (pointIndex == 0)
                    {
                        point1.Set(float.Parse(coords[0]), float.Parse(coords[1]), float.Parse(coords[2]));
                    }
                    else if (pointIndex == 1)
                    {
                        point2.Set(float.Parse(coords[0]), float.Parse(coords[1]), float.Parse(coords[2]));
                    }
                    else if (pointIndex == 2)
                    {
                        point3.Set(float.Parse(coords[0]), float.Parse(coords[1]), float.Parse(coords[2]));
                    }
                    else if (pointIndex == 3)
                    {
                        point4.Set(float.Parse(coords[0]), float.Parse(coords[1]), float.Parse(coords[2]));
                    }
                }
                // A point whose index is outside 0 to 3 leaves its vector at the default value.
                return PointUtils.PointsFormQuad(point3, point1, point2, point4);
            }

            return true;
        }
        #endregion

        #region Scripting --------------------------------------------------------------
        /// <summary>
        /// Checks the script nodes first, then runs the protected check and the lua extension check
        /// on every asset. Assets without a script_type are skipped by both.
        /// </summary>
        private void ValidateScripting(ref PluginResult result)
        {
            ValidateScriptFiles(ref result);

            // get all assets
            XmlNodeList allAssets = XmlHelper.GetAllAssets(m_document);

            // get scripted assets and check for various things
            foreach (XmlNode asset in allAssets)
            {
                ValidateProtectedAttribute(asset, ref result);
                ValidateLuaFileExtensions(asset, ref result);
            }
        }

        /// <summary>
        /// More than one scriptType node is a warning. Each one must have a file child, or a fatal
        /// issue names the script.
        /// </summary>
        public void ValidateScriptFiles(ref PluginResult result)
        {
            IList<XmlNode> scriptNodes = XmlHelper.GetNodesByXsiType(m_document, "scriptType");
            if (scriptNodes.Count > 1)
            {
                result.Warning(String.Format("Only one scene script should be used, if necessary, reference embedded scripts from this one."), PluginFramework.CategoryType.Scene);
            }

            foreach (XmlNode script in scriptNodes)
            {
                string scriptName = script.Attributes["name"].Value;

                XmlNode fileNode = XmlUtils.GetChild(script, "file");
                if (fileNode == null)
                {
                    result.Fatal(String.Format("{0} has no script file associated with it.", scriptName));
                }
            }
        }

        /// <summary>
        /// Only protected="true", matched exactly, counts as protected; a missing value or any
        /// other text counts as false. When ObjectManager has a default protect value for the
        /// script type, always-protected types must be protected and always-unprotected types must
        /// not be. Types without a default are not checked.
        /// </summary>
        private void ValidateProtectedAttribute(XmlNode scriptedAsset, ref PluginResult result)
        {
            string protectedAttr = XmlUtils.GetAttributeValue(scriptedAsset, "protected");

            // protected is not set so set it to false
            bool isTrue = false;
            if (protectedAttr != null)
            {
                isTrue = protectedAttr == "true";
            }

            string scriptType = XmlUtils.GetAttributeValue(scriptedAsset, "script_type");

            // check script type has a default value
            if(string.IsNullOrEmpty(scriptType))
            {
                return;
            }

            if(Home.Object.ObjectManager.HasDefaultProtectValue(scriptType))
            {
                string scriptName = XmlUtils.GetAttributeValue(scriptedAsset, "name");
                // check to see if it is always protected
                if (Home.Object.ObjectManager.IsAlwaysProtected(scriptType) && !isTrue)
                {
                    result.Fatal(string.Format("Scripted asset \"{0}\" of type \"{1}\" must be set to protected", scriptName, scriptType));
                }
                else if (Home.Object.ObjectManager.IsAlwaysUnprotected(scriptType))
                {
                    // if not check to see if always unprotected
                    if(isTrue)
                    {
                        result.Fatal(string.Format("Scripted asset \"{0}\" of type \"{1}\" must not be set to protected", scriptName, scriptType));
                    }
                }
            }
        }

        /// <summary>
        /// Skips assets that lack a source or a script_type. A source ending in .lua or .luac must
        /// have script_type lua. The extension test is case-sensitive, so a .LUA source is not
        /// checked.
        /// </summary>
        private void ValidateLuaFileExtensions(XmlNode scriptedAsset, ref PluginResult result)
        {
            string assetSource = XmlUtils.GetAttributeValue(scriptedAsset, "source");
            string scriptType = XmlUtils.GetAttributeValue(scriptedAsset, "script_type");

            if(string.IsNullOrEmpty(assetSource))
            {
                return;
            }

            if(string.IsNullOrEmpty(scriptType))
            {
                return;
            }

            string extension = System.IO.Path.GetExtension(assetSource);
            // check if the asset file is a lua script before continuing
            if(extension == ".lua" && scriptType != "lua")
            {
                string scriptName = XmlUtils.GetAttributeValue(scriptedAsset, "name");
                string message = string.Format("Scripted asset \"{0}\" has a \".lua\" extension but is not set to resource type \"lua\"", scriptName);
                result.Fatal(message);
            }

            if (extension == ".luac" && scriptType != "lua")
            {
                string scriptName = XmlUtils.GetAttributeValue(scriptedAsset, "name");
                string message = string.Format("Scripted asset \"{0}\" has a \".luac\" extension but is not set to resource type \"lua\"", scriptName);
                result.Fatal(message);
            }
        }

        #endregion

        #region Scene Description File -----------------------------------------

        /// <summary>
        /// Reads the .sdc file next to the input, and reports an error if it does not exist. The
        /// direct children of each LANGUAGE element are checked by tag name. Object entries are
        /// counted against kMax_Predownload, and the name, image, description and maker fields are
        /// size-checked; image paths also go through ValidateThumbnail. Missing fields are reported
        /// once each after all languages.
        /// </summary>
        private void ValidateSdc(string inputFile, ref PluginResult result)
        {
            string sdcFilePath = System.IO.Path.ChangeExtension(inputFile, ".sdc");
            if (File.Exists(sdcFilePath))
            {
                XmlDocument document = new XmlDocument();
                document.Load(sdcFilePath);
                
                // used for warnings if values null
                bool hasName = false;
                bool hasSmallImage = false;
                bool hasLargeImage = false;
                bool hasMakerImage = false;
                bool hasDescription = false;

                // basic client validation
                XmlNodeList languageNodes = document.GetElementsByTagName("LANGUAGE");
                // The has flags are not reset per language, and each matching tag overwrites them,
                // so the last tag of each kind decides. For example, a name in the first language
                // followed by an empty name in a later one still reports that no name exists. With
                // no LANGUAGE element at all, every flag stays false.
                foreach(XmlNode language in languageNodes)
                {
                    // per region
                    string region = XmlUtils.GetAttributeValue(language, "REGION");

                    // predownload is per language
                    int actualPrecache = 0;
                    foreach (XmlNode sdc in language.ChildNodes)
                    {
                        // Tag names are lower-cased before comparison, so NAME and name both
                        // match.
                        string sdcType = sdc.Name.ToLower();

                        // predownload is per sdc
                        if (sdcType == "object")
                        {
                            actualPrecache++;
                        }

                        if (sdcType == "name")
                        {
                            hasName = !string.IsNullOrEmpty(sdc.InnerText);
                            if (hasName)
                            {
                                // name is only used by XMB if presence broadcasting
                                if(IsBroadcastingName())
                                {
                                    // When the scene broadcasts its name, a name over 64 UTF-8
                                    // bytes gets a warning. The fatal limit of 127 bytes below
                                    // applies in every case.
                                    int maxUnicodeCharactersAllowed = 64;
                                    System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                                    int encodedCharacters = encoding.GetByteCount(sdc.InnerText.ToCharArray());

                                    if (encodedCharacters > maxUnicodeCharactersAllowed)
                                    {
                                        string warningMessage = String.Format("The scene name for the language '{0}' is {1} bytes in size, we recommend that scene's which broadcast their name to the XMB have names that are no larger than {2} bytes.", region, encodedCharacters, maxUnicodeCharactersAllowed);
                                        result.Warning(warningMessage, PluginFramework.CategoryType.Scene);
                                    }
                                }
                                CheckStringLengthForNode(sdc, 127, ref result);
                            }
                        }
                        else if (sdcType == "small_image")
                        {
                            string smallImagePath = sdc.InnerText;
                            hasSmallImage = !string.IsNullOrEmpty(smallImagePath);
                            if (hasSmallImage)
                            {
                                CheckStringLengthForNode(sdc, 199, ref result);
                                ValidateThumbnail(smallImagePath, Home.Object.ThumbnailForm.ms_smallSize, ref result);
                            }
                        }
                        else if (sdcType == "large_image")
                        {
                            string largeImagePath = sdc.InnerText;
                            hasLargeImage = !string.IsNullOrEmpty(largeImagePath);
                            if (hasLargeImage)
                            {
                                CheckStringLengthForNode(sdc, 199, ref result);
                                ValidateThumbnail(largeImagePath, Home.Object.ThumbnailForm.ms_largeSize, ref result);
                            }
                        }
                        else if (sdcType == "maker_image")
                        {
                            string makerImagePath = sdc.InnerText;
                            hasMakerImage = !string.IsNullOrEmpty(makerImagePath);
                            if (hasMakerImage)
                            {
                                CheckStringLengthForNode(sdc, 199, ref result);
                                ValidateThumbnail(makerImagePath, Home.Object.ThumbnailForm.ms_makerSize, ref result);
                            }
                        }
                        else if (sdcType == "description")
                        {
                            hasDescription = !string.IsNullOrEmpty(sdc.InnerText);
                            if (!string.IsNullOrEmpty(sdc.InnerText))
                            {
                                CheckStringLengthForNode(sdc, 4095, ref result);
                            }
                        }
                        else if (sdcType == "maker" && !string.IsNullOrEmpty(sdc.InnerText))
                        {
                            // The maker field is reported under the name publisher in the size
                            // message.
                            CheckStringLengthForNode(sdc, 127, ref result, "publisher");
                        }
                        // undefined tags are ignored
                    }

                    // The count is per language: nine object entries under one LANGUAGE element
                    // are an error, while eight under each of several languages pass.
                    if(actualPrecache > kMax_Predownload)
                    {
                        result.Error("Too many objects specified to be predownloaded. Go To Edit->Edit PreDownload.", PluginFramework.CategoryType.Scene);
                    }
                }

                if (!hasName)
                {
                    result.Error("No name field in Scene Description File (.sdc). Go To Edit->Edit Description.", PluginFramework.CategoryType.Scene);
                }

                if (!hasSmallImage)
                {
                    result.Error("No small thumbnail in Scene Description File (.sdc). Go To Edit->Edit Description.", PluginFramework.CategoryType.Scene);
                }

                if (!hasLargeImage)
                {
                    result.Error("No large thumbnail in Scene Description File (.sdc). Go To Edit->Edit Description.", PluginFramework.CategoryType.Scene);
                }

                // Of the missing fields, only the maker thumbnail is a warning; the others are
                // errors.
                if (!hasMakerImage)
                {
                    result.Warning("No maker thumbnail in Scene Description File (.sdc). Go To Edit->Edit Description.", PluginFramework.CategoryType.Scene);
                }

                if (!hasDescription)
                {
                    result.Error("No description in Scene Description File (.sdc). Go To Edit->Edit Description.", PluginFramework.CategoryType.Scene);
                }
            }
            else
            {
                result.Error("No Scene Description File (.sdc) exists. Go to Edit->Edit Description.", PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// Returns true when a presence node exists and its broadcast level is not 0; an absent or
        /// empty broadcast attribute counts as 2. No presence node gives false. int.Parse throws on
        /// non-numeric text.
        /// </summary>
        private bool IsBroadcastingName()
        {
            XmlNode presence = XmlHelper.GetNodeByName(m_document, "presence");
            if (presence != null)
            {
                string broadcastValue = XmlUtils.GetAttributeValue(presence, "broadcast");

                // default value is 2
                int broadcastLevel = 2;
                if (!string.IsNullOrEmpty(broadcastValue))
                {
                    broadcastLevel = int.Parse(broadcastValue);
                }

                // bit field of levels 0 - invisible, 1 - inside only, 2 - everywhere
                if (broadcastLevel != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the node's own tag name as the field name in the message.
        /// </summary>
        private void CheckStringLengthForNode(XmlNode node, int length, ref PluginResult result)
        {
            CheckStringLengthForNode(node, length, ref result, node.Name);
        }

        /// <summary>
        /// Reports a fatal issue when the node text's UTF-8 byte count exceeds length. For example,
        /// a 64-character name of two-byte characters is 128 bytes and exceeds the 127 limit, while
        /// 127 ASCII characters pass.
        /// </summary>
        private void CheckStringLengthForNode(XmlNode node, int length, ref PluginResult result, string fieldName)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            int encodedCharacters = encoding.GetByteCount(node.InnerText.ToCharArray());

            if (encodedCharacters > length)
            {
                string warningMessage = string.Format("The UTF8-encoded string size for the {0} field in the .sdc file is {1} bytes but the maximum is {2} bytes", fieldName, encodedCharacters, length);
                result.Fatal(warningMessage, PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// Lower-cases the whole path and replaces [build_root] with the build folder plus a slash.
        /// The image must load as a valid PNG, must not be interlaced, and must match the given
        /// size exactly. A valid PNG can report both the interlace problem and the size problem.
        /// </summary>
        private void ValidateThumbnail(string pngPath, Size size, ref PluginResult result)
        {
            // pngPath is relative to the build folder, so make it absolute
            pngPath = pngPath.ToLower().Replace("[build_root]", PathUtils.GetBuildFolder() + "/");

            Png png = new Png(pngPath);
            if (!png.Valid)
            {
                result.Fatal(String.Format("Invalid Thumbnail: File is not PNG, corrupted or missing. PNG file: {0}", pngPath));
            }
            else
            {
                if (png.Interlaced)
                {
                    result.Fatal(String.Format("Invalid Thumbnail: Interlaced PNG is not supported. PNG file: '{0}'", pngPath));
                }

                if (png.Width != size.Width || png.Height != size.Height)
                {
                    result.Fatal(String.Format("Invalid Thumbnail: Required dimensions are {0}x{1}, found {2}x{3}. PNG file: '{4}'", size.Width, size.Height, png.Width, png.Height, pngPath));
                }
            }
        }
        #endregion

        #region Sounds ---------------------------------------------------------

        /// <summary>
        /// Returns true as soon as one bank with a file child contains soundName. Banks without a
        /// file child are skipped. The first bank that fails to load makes the lookup return false
        /// without trying the remaining banks.
        /// </summary>
        private bool DoesBankListContainSound(IList<XmlNode> bankList, string soundName)
        {
            foreach (XmlNode bankNode in bankList)
            {
                XmlNode fileNode = XmlUtils.GetChild(bankNode, "file");
                if (fileNode != null)
                {
                    string fileRef = XmlUtils.GetAttributeValue(fileNode, "ref");
                    // The asset file for the ref is lower-cased and then resolved against the
                    // resource root.
                    string source = XmlHelper.GetAssetFilename(m_document, fileRef).ToLower();

                    source = Home.Scene.Updater.Converter.SafeResolveResourceRootPath(source, m_resourceRoot);

                    Home.Scene.Interfaces.Sound.SCREAM.IBank bank = Home.Scene.Interfaces.Sound.SCREAM.SCREAM.CreateBank();
                    try
                    {
                        bank.Load(source);
                    }
                    catch
                    {
                        return false;
                    }

                    var sound = bank.GetSoundByName(soundName);
                    if (sound != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// More than one soundBankType node is fatal. Each bank needs a file ref to an existing
        /// .bnk file with a .bank file of the same name beside it. Every asset is then checked for
        /// .bank sources and for large .bnk files. Finally every point, ambient and zone sound is
        /// counted, and sounds that use a SCREAM bank are looked up by name.
        /// </summary>
        private void ValidateSoundBanks(ref PluginResult result)
        {
            IList<XmlNode> soundBankNodes = XmlHelper.GetNodesByXsiType(m_document, "soundBankType");
            if (soundBankNodes.Count > 1)
            {
                result.Fatal("More than one SoundBank found in scene. Only one SoundBank per scene is supported", PluginFramework.CategoryType.Scene);
            }

            foreach (XmlNode node in soundBankNodes)
            {
                string nodeName = XmlUtils.GetAttributeValue(node, "name");

                string fileTypeRef = "";
                XmlNode file = XmlUtils.GetChild(node, "file");
                if (file != null)
                {
                    fileTypeRef = XmlUtils.GetAttributeValue(file, "ref");
                }

                // A missing file child keeps the empty default, so both a missing child and an
                // empty ref reach this fatal report.
                if (fileTypeRef == null || fileTypeRef == "")
                {
                    result.Fatal(String.Format("Sound Bank \"{0}\" doesn't have file reference set", nodeName), PluginFramework.CategoryType.Scene);
                    continue;
                }

                // The extension is tested on the lower-cased filename, so .BNK passes; the file is
                // then resolved and checked on disk.
                string bnkFilePath = XmlHelper.GetAssetFilename(m_document, fileTypeRef).ToLower();
                if (Path.GetExtension(bnkFilePath) != ".bnk")
                {
                    result.Error(String.Format("Sound Bank \"{0}\" doesn't reference a .bnk file", nodeName), PluginFramework.CategoryType.Scene);
                    continue;
                }

                bnkFilePath = Home.Scene.Updater.Converter.SafeResolveResourceRootPath(bnkFilePath, m_resourceRoot);

                FileInfo bnkFile = new FileInfo(bnkFilePath);
                if (!bnkFile.Exists)
                {
                    result.Fatal(String.Format("File \"{0}\" does not exist", bnkFilePath), PluginFramework.CategoryType.Scene);
                    continue;
                }

                // For example, C:\res\audio\hall.bnk requires C:\res\audio\hall.bank to exist.
                string bankPath = Path.ChangeExtension(bnkFilePath, ".bank");
                if (!File.Exists(bankPath))
                {
                    result.Error(String.Format("A .bank file with the same name as the referenced .bnk file (\"{0}\") must exist in the same directory.", bnkFilePath), PluginFramework.CategoryType.Scene);
                    continue;
                }
            }

            // All Sound Bank file assets must have the correct extension and not exceed the file size limit
            XmlNodeList assets = XmlHelper.GetAllAssets(m_document);
            foreach (XmlNode asset in assets)
            {
                string assetSource = XmlUtils.GetAttributeValue(asset, "source").ToLower();

                // There must never be an asset node for the .bank file. If we detect a reference, throw an error
                if (Path.GetExtension(assetSource) == ".bank" && XmlUtils.HasAttribute(asset, "name"))
                {
                    string assetName = XmlUtils.GetAttributeValue(asset, "name");
                    result.Fatal(string.Format("Asset {0} is a .bank file. These files are unsupported, please use the .bnk file.", assetName), PluginFramework.CategoryType.Scene);
                }


                string fullAssetSource = Home.Scene.Updater.Converter.SafeResolveResourceRootPath(assetSource, m_resourceRoot);
                if (Path.GetExtension(fullAssetSource) == ".bnk")
                {
                    FileInfo bnkFile = new FileInfo(fullAssetSource);
                    // 2097152 bytes is 2 * 1024 * 1024, so a .bnk file one byte larger gets the
                    // advisory warning. Files that do not exist never get it.
                    if (bnkFile.Exists && bnkFile.Length > 2097152L)
                    {
                        result.Warning(string.Format("It is advised that .bnk files are kept within a 2Mb limit (\"{0}\")", fullAssetSource), PluginFramework.CategoryType.Scene);
                    }
                }
            }

            IList<XmlNode> pointSoundNodes = XmlHelper.GetNodesByXsiType(m_document, new string[] { "pointSoundType", "spherePointSoundType", "cubePointSoundType", "conePointSoundType", "cylinderPointSoundType" });
            int soundCount = 0;
            foreach (XmlNode pointSoundNode in pointSoundNodes)
            {
                soundCount++;
                string sound = XmlUtils.GetAttributeValue(pointSoundNode, "sound");
                string soundType = XmlUtils.GetAttributeValue(pointSoundNode, "sound_type");
                // A missing or empty sound_type counts as ScreamBank. Other sound types are
                // counted but never looked up in a bank.
                if (soundType == "ScreamBank" || string.IsNullOrEmpty(soundType))
                {
                    if (!DoesBankListContainSound(soundBankNodes, sound))
                    {
                        string nodeName = XmlUtils.GetAttributeValue(pointSoundNode, "name");
                        result.Fatal(String.Format("Invalid sound in point sound \"{0}\"", nodeName));
                        continue;
                    }
                }
            }

            // Ambient sounds name their sound in the ambient_sound attribute rather than in sound.
            IList<XmlNode> ambientNodes = XmlHelper.GetNodesByXsiType(m_document, "ambientSoundType");
            foreach (XmlNode ambientNode in ambientNodes)
            {
                soundCount++;
                string ambientSound = XmlUtils.GetAttributeValue(ambientNode, "ambient_sound");
                string soundType = XmlUtils.GetAttributeValue(ambientNode, "sound_type");

                if (soundType == "ScreamBank" || string.IsNullOrEmpty(soundType))
                {
                    if (!DoesBankListContainSound(soundBankNodes, ambientSound))
                    {
                        string nodeName = XmlUtils.GetAttributeValue(ambientNode, "name");
                        result.Fatal(String.Format("Invalid sound in ambient sound \"{0}\"", nodeName));
                        continue;
                    }
                }
            }

            IList<XmlNode> soundZone2Nodes = XmlHelper.GetNodesByXsiType(m_document, "soundZone2Type");

            foreach (XmlNode soundZone2Node in soundZone2Nodes)
            {
                soundCount++;
                string sound = XmlUtils.GetAttributeValue(soundZone2Node, "sound");
                string soundType = XmlUtils.GetAttributeValue(soundZone2Node, "sound_type");

                if (soundType == "ScreamBank" || string.IsNullOrEmpty(soundType))
                {
                    //check for sound existence
                    if (!DoesBankListContainSound(soundBankNodes, sound))
                    {
                        string soundZoneName = XmlUtils.GetAttributeValue(soundZone2Node, "name");
                        result.Fatal(String.Format("Invalid sound in sound zone \"{0}\"", soundZoneName));
                        continue;
                    }
                }
            }

            //check if the max number of sounds are being exceeded
            int maxSoundsInScene = 32;
            if (soundCount > maxSoundsInScene)
            {
                result.Warning(string.Format("It is advised that you have no more than {0} sounds in a scene", maxSoundsInScene), PluginFramework.CategoryType.Scene);
            }
        }        

        /// <summary>
        /// Counts soundZone2Type nodes only; six or more are fatal.
        /// </summary>
        private void ValidateSoundZones(ref PluginResult result)
        {
            IList<XmlNode> soundZoneNodes = XmlHelper.GetNodesByXsiType(m_document, "soundZone2Type");
            if (soundZoneNodes.Count > 5)
            {
                result.Fatal("There cannot be more than 5 sound zones in a scene");
            }
        }

        #endregion

        #region Trigger ---------------------------------------------------------

        /// <summary>
        /// Reports a fatal issue when the object referenced by the node's uuid has a furniture
        /// component; spaceType only fills in the message. An empty uuid, or a uuid unknown to
        /// ObjectManager, passes without a report.
        /// </summary>
        private void ValidateEmbeddedInSpace(XmlNode node, string objectName, string spaceType, ref PluginResult result)
        {
            string uuidString = XmlUtils.GetAttributeValue(node, "uuid");
            if (string.IsNullOrEmpty(uuidString))
            {
                return;
            }

            var objectDef = Home.Object.ObjectManager.Instance.GetObject(uuidString);
            if (objectDef != null)
            {
                var furnitureComponent = objectDef.GetComponent("furniture");
                if (furnitureComponent != null)
                {
                    string errorMessage = string.Format("The Object '{0}' references an object '{1}' which has a furniture component, this is not supported for the space type '{2}'", objectName, uuidString, spaceType);
                    result.Fatal(errorMessage);
                }
            }
        }

        /// <summary>
        /// Gives one error for the whole scene when any ClubBulletinType node exists.
        /// </summary>
        private void ValidateSceneHasNoClubScreens(ref PluginResult result)
        {
            IList<XmlNode> clubBulletinNodes = XmlHelper.GetNodesByXsiType(m_document, "ClubBulletinType");
            if (clubBulletinNodes.Count > 0)
            {
                result.Error(String.Format("Club bulletin screens are not allowed in this scene type"), PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// Gives one error for the whole scene when any arcadeGameType node exists.
        /// </summary>
        private void ValidateSceneHasNoArcadeGames(ref PluginResult result)
        {
            IList<XmlNode> arcadeGames = XmlHelper.GetNodesByXsiType(m_document, "arcadeGameType");
            if (arcadeGames.Count > 0)
            {
                result.Error(String.Format("Arcade Games are not allowed in this scene type"), PluginFramework.CategoryType.Scene);
            }
        }

        /// <summary>
        /// Looks up the object behind each sceneObjectType node. The first one that is an arcade
        /// cabinet produces a single error and ends the scan, so several cabinets still give one
        /// message.
        /// </summary>
        private void ValidateSceneHasNoEmbeddedArcadeCabinets(ref PluginResult result)
        {
            IList<XmlNode> embeddedObjects = XmlHelper.GetNodesByXsiType(m_document, "sceneObjectType");
            foreach (XmlNode node in embeddedObjects)
            {
                string uuidString = XmlUtils.GetAttributeValue(node, "uuid");
                if (string.IsNullOrEmpty(uuidString))
                {
                    continue;
                }

                var objectDef = Home.Object.ObjectManager.Instance.GetObject(uuidString);
                if (objectDef != null && IsEmbeddedArcadeCabinet(objectDef))
                {
                    result.Error(String.Format("Embedded arcade cabinets are not allowed in this scene type"), PluginFramework.CategoryType.Scene);
                    break;
                }
            }
        }

        /// <summary>
        /// An object counts as an arcade cabinet when it has a game_spawner component holding
        /// non-null arcade data. The value of that data is not examined.
        /// </summary>
        private bool IsEmbeddedArcadeCabinet(Home.Object.IObjectDef objectDef)
        {
            var gameSpawnerComponent = objectDef.GetComponent("game_spawner");
            if (gameSpawnerComponent == null)
            {
                return false;
            }

            var arcadeValue = gameSpawnerComponent.GetData("arcade");
            if (arcadeValue == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports a fatal issue when the trigger has no actionName, naming the trigger by its name
        /// attribute.
        /// </summary>
        private void CheckForActionName(XmlNode node, ref PluginResult result)
        {
            string name = XmlUtils.GetAttributeValue(node, "name");
            string actionName = XmlUtils.GetAttributeValue(node, "actionName");
            if (string.IsNullOrEmpty(actionName))
            {
                result.Fatal(string.Format("{0} contains no Action Name.", name));
            }
        }

        /// <summary>
        /// For an actionName exactly equal to CommercePoint (ordinal, case-sensitive), a
        /// DestinationId attribute must be present and non-empty.
        /// </summary>
        private void CheckForCommercePoint(XmlNode node, ref PluginResult result)
        {
            string name = XmlUtils.GetAttributeValue(node, "name");
            string actionName = XmlUtils.GetAttributeValue(node, "actionName");
            if (!string.IsNullOrEmpty(actionName) && string.Equals(actionName, "CommercePoint"))
            {
                string dest = XmlUtils.GetAttributeValue(node, "DestinationId");
                if (string.IsNullOrEmpty(dest))
                {
                    result.Fatal(string.Format("{0} contains commerce point action without a URL. Parameter 1 should contains the address of the CommercePoint file.", name));
                }
            }
        }

        /// <summary>
        /// Applies the same rule to ChangeLobby actions: the DestinationId must be present and
        /// non-empty.
        /// </summary>
        private void CheckForChangeEvent(XmlNode node, ref PluginResult result)
        {
            string name = XmlUtils.GetAttributeValue(node, "name");
            string actionName = XmlUtils.GetAttributeValue(node, "actionName");
            if (!string.IsNullOrEmpty(actionName) && string.Equals(actionName, "ChangeLobby"))
            {
                string dest = XmlUtils.GetAttributeValue(node, "DestinationId");
                if (string.IsNullOrEmpty(dest))
                {
                    result.Fatal(string.Format("{0} contains Change Lobby Trigger without a destination. Parameter 1 should contain the scene name to move to.", name));
                }
            }
        }

        /// <summary>
        /// Applies the same rule to ChangeSceneMessage actions: the DestinationId must be present
        /// and non-empty.
        /// </summary>
        private void CheckForChangeSceneMessage(XmlNode node, ref PluginResult result)
        {
            string name = XmlUtils.GetAttributeValue(node, "name");
            string actionName = XmlUtils.GetAttributeValue(node, "actionName");
            if (!string.IsNullOrEmpty(actionName) && string.Equals(actionName, "ChangeSceneMessage"))
            {
                string dest = XmlUtils.GetAttributeValue(node, "DestinationId");
                if (string.IsNullOrEmpty(dest))
                {
                    result.Fatal(string.Format("{0} contains Change Scene Message Trigger without a destination. Parameter 1 should contain the scene name to move to.", name));
                }
            }
        }

        /// <summary>
        /// Collects changeEventBoxRegionType and regionType nodes into one list and runs all four
        /// trigger checks on each node. The as-cast relies on GetNodesByXsiType returning a
        /// List&lt;XmlNode&gt;, because AddRange appends the regionType nodes to that same list.
        /// </summary>
        private void ValidateChangeEventTriggers(ref PluginResult result)
        {
            List<XmlNode> changeEventBoxNodes = XmlHelper.GetNodesByXsiType(m_document, "changeEventBoxRegionType") as List<XmlNode>;
            changeEventBoxNodes.AddRange(XmlHelper.GetNodesByXsiType(m_document, "regionType"));

            foreach (XmlNode box in changeEventBoxNodes)
            {
                CheckForActionName(box, ref result);
                CheckForCommercePoint(box, ref result);
                CheckForChangeEvent(box, ref result);
                CheckForChangeSceneMessage(box, ref result);
            }
        }

        /// <summary>
        /// The trigger group consists of the change-event region checks alone.
        /// </summary>
        private void ValidateTriggers(ref PluginResult result)
        {
            ValidateChangeEventTriggers(ref result);
        }

        #endregion
    }
}
