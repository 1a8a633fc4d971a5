/*
 * Reads an object data XML file into scene information: scene folder, name and extension, object
 * type, seats, lights, arcade screens, and materials with their texture maps. The constructor does
 * all parsing in one pass and exposes the results through properties. Most lists and the object
 * type can be replaced afterwards, while the scene strings, gender and component are read-only.
 * Character component and gender are derived from the scene folder path. For clothing objects, the
 * user is asked through a selection form when the path does not yield them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using Home.Core;
using System.ComponentModel;

namespace Home.Dcc.Object
{
    public class SceneInfo 
    {
        public SceneInfo(string objectDataPath, ObjectType objectType)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document's external references such as DTDs are not fetched
            // during Load.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(objectDataPath);

            // Missing elements come back as empty strings, so the Trim calls below never see null.
            _sceneFolder = SafeGetXPathValue(xmlDoc.DocumentElement, "//ObjectData/SceneFolder/text()");
            _sceneName   = SafeGetXPathValue(xmlDoc.DocumentElement, "//ObjectData/SceneName/text()");
            _sceneExt    = SafeGetXPathValue(xmlDoc.DocumentElement, "//ObjectData/SceneExt/text()");

            // Scene folder, name and extension should not start with a slash

            _sceneFolder = _sceneFolder.Trim("/".ToCharArray());
            _sceneName = _sceneName.Trim("/".ToCharArray());
            _sceneExt = _sceneExt.Trim("/".ToCharArray());

            string objectTypeStr = SafeGetXPathValue(xmlDoc.DocumentElement, "//ObjectData/ObjectType/text()");
            // Parsing only happens for an exact, case-sensitive enum name; any other text leaves
            // _objectType at the enum's default value, and the objectType argument plays no part
            // here.
            if (Enum.IsDefined(typeof(ObjectType), objectTypeStr))
            {
                _objectType = (ObjectType)Enum.Parse(typeof(ObjectType), objectTypeStr); 
            }

            XmlNodeList seatNodeList = xmlDoc.SelectNodes("//ObjectData/Seating/Seat");
            foreach (XmlNode seatNode in seatNodeList)
            {
                // Each attribute is required: a missing one makes SelectSingleNode return null,
                // and the Value access then throws, ending construction.
                string location = seatNode.SelectSingleNode("@location").Value; // point3d string
                string angle = seatNode.SelectSingleNode("@angle").Value; // float
                string height = seatNode.SelectSingleNode("@height").Value; // float
                string recline = seatNode.SelectSingleNode("@recline").Value; // int

                Seat seat = new Seat();
                seat.Location = new Point3D(location);
                seat.Angle = float.Parse(angle, CultureInfo.InvariantCulture);
                seat.Height = float.Parse(height, CultureInfo.InvariantCulture);
                seat.Recline = Int32.Parse(recline, CultureInfo.InvariantCulture);
                _seats.Add(seat);
            }

            XmlNodeList lightNodeList = xmlDoc.SelectNodes("//ObjectData/Lights/Light");
            foreach (XmlNode lightNode in lightNodeList)
            {
                string lightOffset    = lightNode.SelectSingleNode("@light_offset").Value; // point_3d string
                string lightTransform = lightNode.SelectSingleNode("@light_transform").Value; // matrix string
                string lightMask      = lightNode.SelectSingleNode("@light_mask").Value; // string

                Light light = new Light();
                light.Location = new Point3D(lightOffset);
                light.Transform = new Matrix44(lightTransform);
                light.Mask = lightMask;
                _lights.Add(light);
            }

            XmlNodeList arcadeNodeList = xmlDoc.SelectNodes("//ObjectData/Arcades/Arcade");

            foreach (XmlNode arcadeNode in arcadeNodeList)
            {
                // Gathering arcade information

                string textureFile = arcadeNode.SelectSingleNode("@defaultScreenTexture").Value;
                string screenPoints = arcadeNode.SelectSingleNode("@screenQuad").Value;
				
                // Conver abs to rel path

                string buildFolderPath = PathUtils.GetComparablePath(PathUtils.GetBuildFolder());
                string textureFilePath = PathUtils.GetComparablePath(textureFile);

                // Default screen texture

                Arcade arcade = new Arcade();
                arcade.DefaultScreenTexture = PathUtils.GetRelativeDifference(buildFolderPath, textureFilePath);

                // Convert points

                float[] points = Array.ConvertAll<string, float>(screenPoints.Split(' '), s => float.Parse(s, CultureInfo.InvariantCulture));
                arcade.ScreenTL = new Point3D(points[12], points[13], points[14]);
                arcade.ScreenBL = new Point3D(points[0], points[1], points[2]);
                arcade.ScreenBR = new Point3D(points[4], points[5], points[6]);

                _arcades.Add(arcade);
            }

			// The localiser must be initialised before the gender strings are looked up below.
			global::Localisation.Localiser.Init(PathUtils.GetToolsRoot() + "/config/Localisation.xml", "English");

			// Clothing items have all the character, gender and component data we want in their folder paths, see if
            // we can get it from there.

            string lastFolderName=GetLastPathToken(_sceneFolder);
            _characterComponent = HomeIds.GetComponentIdFromAlt( lastFolderName );
			if (objectType == ObjectType.Clothing && _characterComponent == null)
			{
				_characterComponent = SelectForm.GetSelectionFromUser(SelectForm.SelectionType.Component);
			}

			// Is this component gender for a marker?
			var genders = global::Localisation.Localiser.GetStrings("ObjectOptions", "Rig", false);
			// Takes the first localised rig name that appears anywhere in the scene folder,
			// ignoring case, or an empty string when none does.
			_gender = GetFoundSubstring(_sceneFolder, genders);

			// try to get a gender again for clothing from the user
			if (objectType == ObjectType.Clothing && string.IsNullOrEmpty(_gender))
			{
				_gender = SelectForm.GetSelectionFromUser(SelectForm.SelectionType.Gender);
			}

            // Materials

            XmlNodeList materialNodeList = xmlDoc.SelectNodes("//ObjectData/Materials/Material");
            foreach (XmlElement material in materialNodeList)
            {
                Material mat = new Material();
                mat.ShadingGroupName = SafeGetXPathValue(material, "ShadingGroup/text()");
                mat.ShaderType = SafeGetXPathValue(material, "Type/text()");

                XmlNodeList texturemapNodeList = material.SelectNodes("TextureMap");
                foreach (XmlElement texture in texturemapNodeList)
                {
                    string name = SafeGetXPathValue(texture, "Name/text()");
                    // The path is normalised before the project's Build/ prefix is compared
                    // case-insensitively and stripped, so a path under the build folder becomes
                    // relative to it.
                    string file = PathUtils.GetNormalizedPath(SafeGetXPathValue(texture, "File/text()"));

                    // Remove the start of build path

                    string build = PathUtils.GetProjectRoot() + "Build/";
                    if (file.ToLower().StartsWith(build.ToLower()))
                    {
                        file = file.Remove(0, build.Length);
                    }

                    // Dictionary.Add throws on a map name repeated within one material, so texture
                    // map names must be unique per material here.
                    mat.TextureMaps.Add(name, file);
                    var map = new Map();
                    map.Name = name;
                    map.File = file;
                    map.Source = "";
                    map.Format = MapFormat.Unknown;
                    mat.Maps.Add(map);
                }

                _materials.Add(mat);
            }
        }

        public string SceneFolder
        {
            get { return _sceneFolder; }
        }

        public string SceneName
        {
            get { return _sceneName; }
        }

        public string SceneExt
        {
            get { return _sceneExt; }
        }

        public ObjectType ObjectType
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        public List<Seat> Seats
        {
            get { return _seats; }
            set { _seats = value; }
        }

        public List<Light> Lights
        {
            get { return _lights; }
            set { _lights = value; }
        }

        public List<Arcade> Arcades
        {
            get { return _arcades; }
            set { _arcades = value; }
        }

        public string Gender
        {
            get { return _gender; }
        }

        public string CharacterComponent
        {
            get { return _characterComponent; }
        }

        public List<Material> Materials
        {
            get { return _materials; }
            set { _materials = value; }
        }


        /// <summary>
        /// Adds the leading dot when it is missing: folder 'props/chair', name 'chair' and
        /// extension 'ma' give 'props/chair/chair.ma'.
        /// </summary>
        public string GetRelativeFilename(string extension)
        {
            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }
            return this.SceneFolder + "/" + this.SceneName + extension;
        }


        /// <summary>
        /// Returns the matching entry from strs as written, not the text found in searchMe.
        /// </summary>
        private static string GetFoundSubstring(string searchMe, ICollection<string> strs)
        {
            foreach ( string str in strs )
            {
                if (searchMe.ToLower().Contains(str.ToLower()))
                {
                    return str;
                }
            }
            return "";
        }

        /// <summary>
        /// Any failure, most often no node matching the path, yields an empty string instead of an
        /// exception.
        /// </summary>
        private static string SafeGetXPathValue(XmlElement xmlElement, string xpath)
        {
            try { return xmlElement.SelectSingleNode(xpath).Value; }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// Backslashes count as separators too, so 'a/b\c' gives 'c'; a trailing separator gives an
        /// empty last token.
        /// </summary>
        public static string GetLastPathToken(string input)
        {
            string[] tokens = input.Replace('\\', '/').Split("/".ToCharArray());
            if (tokens.Length == 0) { return input; }
            return tokens[tokens.Length-1];
        }


        private string _sceneFolder;
        private string _sceneName;
        private string _sceneExt;
        private ObjectType _objectType;
        private string _gender;
        private string _characterComponent;

        private List<Seat>     _seats     = new List<Seat>    ();
        private List<Light>    _lights    = new List<Light>   ();
        private List<Arcade>   _arcades   = new List<Arcade>  ();
        private List<Material> _materials = new List<Material>();
    }
}
