/*
 * Defines the five lightmap kinds and the interface that reads a response file into conversion
 * tasks.
 */
using System.Collections.Generic;

namespace ConvertLightmaps
{
    enum LightmapType
    {
        Regular,
        RNM0,
        RNM1,
        RNM2,
        LOM,
    }

    interface IResponseFileParser
    {
        List<ConvertMeshTask> GetTasks(string responseFile);
    }
}
