using System;
using System.Collections.Generic;
using System.Xml;

using Home.Core;

using DccValidationLib.FileSize;

namespace DccValidationLib.Limits
{
    /// <summary>
    /// Reads per-rig component limits, per LOD and for VRAM, from one PostValidate&lt;rig&gt;.xml
    /// per rig. Loaded documents are cached by path.
    /// </summary>
    public class RigLimits
    {
        // Dictionary cache of rig limit xdocs, path->xdoc
        private static Dictionary<string, XmlDocument> _rigLimitDocsCache =
            new Dictionary<string, XmlDocument>();

        // Get Lod keys.
        public static List<string> GetLodKeys()
        {
            // The order matters: lodIndex 0 is host_hi, 1 is host_med and 2 is host_low.
            return new List<string>(
                new[] { "host_hi", "host_med", "host_low" }
            );
        }

        // Get VRAM key.
        public static string GetVramKey()
        {
            return "vram";
        }


        // Is this a valid limit type string?
        public static bool IsValidLimitType(string candidateId)
        {
            List<string> knownLimitTypes = GetLodKeys();
            knownLimitTypes.Add(GetVramKey());
            return knownLimitTypes.Contains(candidateId);
        }


        // The path on disk (winslash, full, lowercased) to the rig limit xml doc.
        private static string GetRigLimitXmlDocumentPath(string rigId)
        {
            // Every "01" in the id is removed. For example, "Male01" gives "PostValidateMale.xml".
            rigId = rigId.Replace("01", "");

            string rigLimitDocumentPath =
                PathUtils.GetToolsRoot()
                + "/config/PostValidate"
                + rigId
                + ".xml";
            rigLimitDocumentPath = PathUtils.GetNormalizedPath(rigLimitDocumentPath);
            // Lowercasing gives a stable cache key for the same file.
            rigLimitDocumentPath = rigLimitDocumentPath.ToLower();

            return rigLimitDocumentPath;
        }


        // Fetches the document for the given rig.
        // Caches it if not already in the cache.
        private static XmlDocument GetRigLimitsXmlDocument(string rigId)
        {
            string rigLimitDocumentPath = GetRigLimitXmlDocumentPath(rigId);

            bool xdocAlreadyLoaded =
                new List<string>(_rigLimitDocsCache.Keys).Contains(rigLimitDocumentPath);
            if (xdocAlreadyLoaded)
            {
                return _rigLimitDocsCache[rigLimitDocumentPath];
            }

            XmlDocument limitsDoc = new XmlDocument();
            limitsDoc.XmlResolver = null;
            limitsDoc.Load(rigLimitDocumentPath);
            _rigLimitDocsCache.Add(rigLimitDocumentPath, limitsDoc);
            return limitsDoc;
        }


        // Gets the xpath for an element.
        //   "component"      is the component id and
        //   "limitType"      is host_hi, host_med, host_low or vram.
        //   "componentGroup" is custom_components or compulsory_components.
        private static string GetLimitXPath(
            string component, string limitType, string componentGroup)
        {
            // componentGroup is placed into the XPath as given. component and limitType are
            // inserted inside the quoted predicate and as the element name.
            return string.Format(
                    "/o:objectdef/o:rig/o:"
                  + componentGroup
                  + "/o:component[o:type_id='{0}']/o:limits[@type='bag']/o:{1}/text()",
            component, limitType);
        }


        // Gets the xpath for an element which shows the component equivalences
        // for a given component.
        private static string GetEquivalencesXPath(string component)
        {
            return string.Format(
                    "/o:objectdef/o:rig/o:custom_components/o:component[o:type_id='{0}']/o:equivalences/o:equivalent_to/text()",
                component);
        }


        public static int GetHostLimit(string rigId, string componentId, int lodIndex)
        {
            // lodIndex must be 0 to 2, or the list indexer throws.
            string lod = GetLodKeys()[lodIndex];
            return GetLimit(rigId, componentId, lod);
        }

        public static int GetVramLimit(string rigId, string componentId)
        {
            return GetLimit(rigId, componentId, GetVramKey());
        }


        // Gets the named limit type for a given rig component.
        private static int GetLimit(string rigId, string componentId, string limitType)
        {
            // An unknown limit type returns -1 without loading any document.
            if ( ! IsValidLimitType(limitType))
            {
                return -1;
            }

            // LimitsDoc point to xml definition of the flavour they want
            XmlDocument LimitsDoc = GetRigLimitsXmlDocument(rigId);
            // The root must declare a default xmlns. It is bound to the "o" prefix because XPath
            // 1.0 cannot match default-namespace elements without a prefix.
            string nameSpaceURI = LimitsDoc.DocumentElement.Attributes["xmlns"].Value;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(LimitsDoc.NameTable);
            nsmgr.AddNamespace("o", nameSpaceURI);

            // first test if we are a custom component
            string toSelectCustom = GetLimitXPath(componentId, limitType, "custom_components");
            XmlNode customNode = LimitsDoc.SelectSingleNode(toSelectCustom, nsmgr);

            string toSelectComp = GetLimitXPath(componentId, limitType, "compulsory_components");
            XmlNode compNode = LimitsDoc.SelectSingleNode(toSelectComp, nsmgr);

            // If a component has limits in both groups, the custom_components value is used.
            if (customNode != null)
            {
                return Convert.ToInt32(customNode.Value);
            }

            if (compNode != null)
            {
                return Convert.ToInt32(compNode.Value);
            }

            //so we are in the case of a "normal" tattoo or race c.
            int result = 0;
            // we query each <equivalent_to> node.
            string toSelectEquivalences = GetEquivalencesXPath(componentId);
            XmlNodeList eqNodes = LimitsDoc.SelectNodes(toSelectEquivalences, nsmgr);

            // A component without direct limits gets the sum of the limits of its equivalents,
            // resolved recursively. If there are no equivalents the result is 0. A cycle among
            // equivalences never terminates.
            foreach (XmlNode equivNode in eqNodes)
            {
                // retrieve the name of the equivalent component
                string equivalentComponent = equivNode.Value;
                // recursively search the equivalent component limit
                int toAdd = GetLimit(rigId, equivalentComponent, limitType);
                // do the sum
                result += toAdd;
            }

            return result;
        }


        public static void PrintRigLimits()
        {
            System.Console.WriteLine("===========================================================================");
            System.Console.WriteLine("GENDER     COMPONENT ID         TYPE                LIMIT       #  CONTENTS");
            System.Console.WriteLine("===========================================================================");
            // for each (rigId,componentSlot):
            foreach (var rigId in HomeIds.GetRigIds())
            {
                // for all master Ids.
                List<string> masterIds = HomeIds.GetComponentIds();
                // "Race" is added so its equivalence-summed limit is printed too.
                if ( ! masterIds.Contains("Race"))
                {
                    masterIds.Add("Race");
                }

                foreach (var masterId in masterIds)
                {
                    // for all component-system pairs

                    // Get the limit types for this loop.
                    List<string> limitTypes = GetLodKeys();
                    limitTypes.Add(GetVramKey());

                    foreach (var limitType in limitTypes)
                    {
                        // The limit value is treated as kilobytes for display. A -1 from an
                        // invalid type would print as negative.
                        long limitKb = GetLimit(rigId, masterId, limitType);
                        string limitString = FileSize.FileSize.GetFileSizeString(limitKb, FileSizeUnit.KB);
                        // Get the component slot
                        string[] slots = HomeIds.GetComponentSlots(masterId);
                        System.Console.WriteLine ("{0,-10} {1,-20} {2,-10} {3,20} {4} {5}", rigId, masterId, limitType, limitString, slots.Length, string.Join(",", slots));
                    }
                }
            }
        }
    }
}
