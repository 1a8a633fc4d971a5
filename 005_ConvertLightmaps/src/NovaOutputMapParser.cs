/*
 * Reads the XML response file into conversion tasks. Each lightmapgroup element under a
 * novaoutputmap element is handled on its own: its children's channel and name attributes form a
 * channel-to-filename map, the set of channels picks a render method, and that method decides how
 * many tasks the group yields and which filenames they carry. A group whose channels match no
 * method yields no tasks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace ConvertLightmaps
{
    enum RenderMethod
    {
        REG,
        RNM,
        LOM,
        Unknown
    }

    class NovaOutputMapParser : IResponseFileParser
    {
        /// <summary>
        /// Lists the channels each render method needs; a new dictionary is built on every call.
        /// </summary>
        static Dictionary<RenderMethod, List<string>> RenderMethodToChannels()
        {
            var d = new Dictionary<RenderMethod, List<string>>();
            d.Add(RenderMethod.REG, new List<string>() { "bake" });
            d.Add(RenderMethod.LOM, new List<string>() { "bake" });
            d.Add(RenderMethod.RNM, new List<string>() { "radNorm0", "radNorm1", "radNorm2" });
            return d;
        }

        List<ConvertMeshTask> IResponseFileParser.GetTasks(string responseFile)
        {
            var result = new List<ConvertMeshTask>();

            var doc = new XmlDocument();
            // A null resolver stops loading from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(responseFile);
            var nav = doc.CreateNavigator();

            var novaOutputMapNodes = doc.SelectNodes("//novaoutputmap/lightmapgroup");
            if (novaOutputMapNodes == null)
            {
                return result;
            }

            foreach (XmlNode novaOutputMapNode in novaOutputMapNodes)
            {
                XmlElement lightmapGroupNode = novaOutputMapNode as XmlElement;
                if (lightmapGroupNode != null)
                {
                    result.AddRange(GetTasksFromLightmapGroup(lightmapGroupNode));
                }
            }

            return result;
        }

        private static List<ConvertMeshTask> GetTasksFromLightmapGroup(XmlElement element)
        {
            var result = new List<ConvertMeshTask>();

            var channelInfo = new Dictionary<string, string>();
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node != null && node.Attributes != null)
                {
                    if (node.Attributes["channel"] != null && node.Attributes["name"] != null)
                    {
                        // Dictionary.Add throws on a repeated channel within one group; the
                        // exception reaches Program, which logs it and exits with 1.
                        channelInfo.Add(node.Attributes["channel"].Value, node.Attributes["name"].Value);
                    }
                }
            }

            var renderMethod = GetRenderMethod(new List<string>(channelInfo.Keys));

            switch (renderMethod)
            {
                case RenderMethod.REG:
                    result.Add(new ConvertMeshTask(LightmapType.Regular, channelInfo["bake"], "", ""));
                    break;
                case RenderMethod.LOM:
                    string bakeFilename = channelInfo["bake"];
                    // The regex replaces a trailing "bake.exr", where the dot matches any
                    // character: "room_bake.exr" gives "room_sunShape-occlusion.exr". A name
                    // without that ending is returned unchanged, so the occlusion map equals the
                    // bake map.
                    string occFilename = Regex.Replace(bakeFilename, "bake.exr$", "sunShape-occlusion.exr");
                    result.Add(new ConvertMeshTask(LightmapType.LOM, bakeFilename, occFilename, ""));
                    break;
                case RenderMethod.RNM:
                    // RunTasks runs these in the order added, so RNM0, the one given fillOut,
                    // comes before RNM1 and RNM2.
                    result.Add(new ConvertMeshTask(LightmapType.RNM0, "", "", channelInfo["radNorm0"]));
                    result.Add(new ConvertMeshTask(LightmapType.RNM1, "", "", channelInfo["radNorm1"]));
                    result.Add(new ConvertMeshTask(LightmapType.RNM2, "", "", channelInfo["radNorm2"]));
                    break;
            }

            return result;
        }

        private static RenderMethod GetRenderMethod(List<string> channelList)
        {
            // REG is skipped, so only LOM, RNM or Unknown come back, and a group with a bake
            // channel matches LOM because LOM needs only bake. The first method in dictionary
            // enumeration order whose channels all appear wins.
            foreach (RenderMethod renderMethod in RenderMethodToChannels().Keys)
            {
                if (renderMethod != RenderMethod.REG)
                {
                    if (AIsSubsetOfB(RenderMethodToChannels()[renderMethod], channelList))
                    {
                        return renderMethod;
                    }
                }
            }

            return RenderMethod.Unknown;
        }

        /// <summary>
        /// Returns true when every item of aList is in bList; an empty aList gives true.
        /// </summary>
        private static bool AIsSubsetOfB(IEnumerable<string> aList, ICollection<string> bList)
        {
            foreach (string channel in aList)
            {
                if (!bList.Contains(channel))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
