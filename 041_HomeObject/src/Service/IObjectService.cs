/*
 * Internal contract for an object service keyed by Uuid: it creates, checks and deletes entries,
 * returns ObjectInfo lists from searches by query, component names, resource path or UUIDs, raises
 * initialisation and search events, and manages string labels attached to objects.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using Home.BAR;
using Home.Core;
using Home.Object;
using Home.Object.Search;
using Home.Object.Database;
using Home.ObjectDB;

namespace Home.Object.Service
{
    internal interface IObjectService
    {
        Guid Create(Uuid uuid);
        bool Exists(Uuid uuid);
        void Delete(Uuid uuid);
        List<ObjectInfo> Find(SearchQuery query);
        List<ObjectInfo> FindAllObjects();
        List<ObjectInfo> FindByComponent(IEnumerable<string> components);
        List<ObjectInfo> FindByResource(string resourcePath);
        List<ObjectInfo> FindByUuid(string uuid);
        List<ObjectInfo> FindByUuids(List<Uuid> uuids);
        List<ObjectInfo> CharacterComponentSearch(string component, string type, string rig, string uuid, string name);
        event ObjectService.ObjectServiceEventHandler OnInitalizationComplete;
        event ObjectService.ObjectServiceEventHandler OnInitalizationStart;
        event ObjectService.SearchResults OnSearchComplete;

        void PerformSearch(string searchTerm);

        bool CreateLabel(string label);
        bool DeleteLabel(string label);
        /// <summary>
        /// Label and Delabel take UUIDs as strings, not Uuid values, and apply one label to every
        /// entry in the array.
        /// </summary>
        void Label(string[] Uuid, string label);
        bool LabelExists(string label);
        bool LabelHasObjects(string label);
        void Delabel(string[] Uuid, string label);
    }
}
