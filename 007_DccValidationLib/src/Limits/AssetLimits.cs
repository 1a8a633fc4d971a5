/*
 * Looks up memory pool limits, player caps and feature flags for asset and scene types in a limits
 * XML file under the tools root. Each query turns its enum values into id strings, builds an XPath
 * and reads an attribute or the text of the single matching element. LimitsDoc loads the document
 * on first use and keeps it for the life of the instance. Get returns one shared instance that is
 * created with the type, and Test prints the limit for each heap of each named asset type and each
 * scene type.
 */
using System;
using System.IO;
using System.Xml;

using DccValidationLib.Heap;
using DccValidationLib.FileSize;

using Home.Core;

namespace DccValidationLib.Limits
{
    public class AssetLimits
    {
        public long GetMemLimitBytes(AssetType type, HeapType heapType)
        {
            // E.g. Active and MAIN give /XML/AssetType[@id='Active']/Pool[@id='MAIN'].
            string xPathToElement = string.Format("/XML/AssetType[@id='{0}']/Pool[@id='{1}']", GetAssetTypeString(type), GetHeapString(heapType));
            return GetMemLimitBytes(xPathToElement, heapType);
        }

        public long GetMemLimitBytes(SceneType type, HeapType heapType)
        {
            // Scene ids come from the Name in Config's SupportedSceneTypes rather than from a
            // local switch.
            string sceneTypeName = Config.Instance.SupportedSceneTypes[type].Name;
            string xPathToElement = string.Format("/XML/SceneType[@id='{0}']/Pool[@id='{1}']", sceneTypeName, GetHeapString(heapType));
            return GetMemLimitBytes(xPathToElement, heapType);
        }

        /// <summary>
        /// Reads max as a count of 1024-byte units; when cont is "1" the count is treated as
        /// 1000-byte units instead. E.g. max="512" gives 524,288 bytes, or 512,000 with cont="1";
        /// multiplying before dividing keeps that result exact.
        /// </summary>
        private long GetMemLimitBytes(string xPathToElement, HeapType heapType)
        {
            // A path that matches no element leaves element null, and the attribute reads below
            // then throw; a missing max or cont attribute also throws.
            XmlElement element = LimitsDoc.SelectSingleNode(xPathToElement) as XmlElement;

            long optCoeff = Convert.ToInt64(element.Attributes["max"].Value);
            long bytes = optCoeff * FileSize.FileSize.kb;

            bool Cont = (element.Attributes["cont"].Value == "1");
            if (Cont)
            {
                bytes *= 1000;
                bytes /= FileSize.FileSize.kb;
            }

            return bytes;
        }

        public int GetPlayerCap(SceneType type)
        {
            string sceneTypeName = Config.Instance.SupportedSceneTypes[type].Name;
            string xPathToElement = string.Format("/XML/SceneType[@id='{0}']/PlayerCap", sceneTypeName);
            XmlElement element = LimitsDoc.SelectSingleNode(xPathToElement) as XmlElement;

            // -1 is returned when the element has no text child.
            int playerCap = -1;

            if (element.FirstChild != null && element.FirstChild.Value != null)
            {
                // int.Parse throws on text that is not an integer.
                playerCap = int.Parse(element.FirstChild.Value);
            }

            return playerCap;
        }

        public bool IsFeatureSupported(SceneType type, FeatureType featureType)
        {
            string sceneTypeName = Config.Instance.SupportedSceneTypes[type].Name;
            string xPathToElement = string.Format("/XML/SceneType[@id='{0}']/{1}", sceneTypeName, GetFeatureString(featureType));
            XmlElement element = LimitsDoc.SelectSingleNode(xPathToElement) as XmlElement;

            bool featureSupported = false;

            if (element.FirstChild != null && element.FirstChild.Value != null)
            {
                // bool.Parse accepts "true" or "false" in any case and throws on anything else.
                featureSupported = bool.Parse(element.FirstChild.Value);
            }

            return featureSupported;
        }

        private XmlDocument m_doc;
        private XmlDocument LimitsDoc
        {
            get
            {
                if (m_doc == null)
                {
                    m_doc = new XmlDocument();
                    // With no resolver, external entities and DTDs referenced by the file are not
                    // fetched.
                    m_doc.XmlResolver = null;
                    string configFilePath = Path.Combine(PathUtils.GetToolsRoot(), "config/PostValidate.xml");
                    m_doc.Load(configFilePath);
                }

                return m_doc;
            }
        }

        /// <summary>
        /// Types without a case map to "", which Test uses to skip them; in an XPath that id would
        /// match no element.
        /// </summary>
        private string GetAssetTypeString(AssetType assetType)
        {
            switch (assetType)
            {
                case AssetType.Active:
                    return "Active";

                case AssetType.Furniture:
                    return "Furniture";

                default:
                    return "";
            }
        }

        private string GetHeapString(HeapType heapType)
        {
            switch (heapType)
            {
                case HeapType.MAIN:
                    return "MAIN";

                case HeapType.HOST:
                    return "HOST";

                case HeapType.VRAM:
                    return "VRAM";

                default:
                    return "";
            }
        }

        /// <summary>
        /// One element name differs from its enum name: InventoryItem is stored as InvItem.
        /// </summary>
        private string GetFeatureString(FeatureType featureType)
        {
            switch (featureType)
            {
                case FeatureType.InventoryItem:
                    return "InvItem";

                case FeatureType.Furniture:
                    return "Furniture";

                case FeatureType.WebBrowser:
                    return "WebBrowser";

                case FeatureType.VideoPlayback:
                    return "VideoPlayback";

                case FeatureType.FlashPlayer:
                    return "FlashPlayer";

                default:
                    return string.Empty;
            }
        }




        public static AssetLimits Get()
        {
            return ms_singleton;
        }
        /// <summary>
        /// Created when the type is initialised; its document loads lazily on the first query.
        /// </summary>
        private static AssetLimits ms_singleton = new AssetLimits();

        // Call this method to validate that you have got the means to get
        // all the info in PostValidate.xml
        public static void Test()
        {
            foreach (AssetType type in Enum.GetValues(typeof(AssetType)))
            {
                if (Get().GetAssetTypeString(type) == "")
                    continue;

                foreach (HeapType heap in Enum.GetValues(typeof(HeapType)))
                {
                    long bytes = Get().GetMemLimitBytes(type, heap);
                    Console.WriteLine("{0,-20} {1,-10} {2,10} {3,10}", type, heap, bytes, FileSize.FileSize.GetFileSizeString(bytes));
                }
            }

            Console.WriteLine();

            // Scene types are not filtered, so a scene and heap pair with no Pool element makes
            // GetMemLimitBytes throw here.
            foreach (SceneType sceneType in Enum.GetValues(typeof(SceneType)))
            {
                foreach (HeapType heap in Enum.GetValues(typeof(HeapType)))
                {
                    long bytes = Get().GetMemLimitBytes(sceneType, heap);
                    Console.WriteLine("{0,-20} {1,-10} {2,10} {3,10}", sceneType, heap, bytes, FileSize.FileSize.GetFileSizeString(bytes));
                }
            }
        }
    }
}
