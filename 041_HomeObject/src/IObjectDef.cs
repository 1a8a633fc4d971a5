using System;
using System.IO;
using System.Collections.Generic;

using Home.BAR;
using Home.Core;
using Home.Object;
using Home.Object.Dom;
using Home.Object.Dom.Types;
using Home.Object.Database;
using Home.Object.Service;
using Home.Object.Templates;

namespace Home.Object
{
    /// <summary>
    /// Interface for object documents
    /// </summary>
    public interface IObjectDef
    {
        #region Uri properties

        /// <summary>
        /// URI for the object
        /// </summary>
        Uri Uri { get; }

        /// <summary>
        /// Uri for the object file
        /// </summary>
        Uri ObjectFileUri { get; }

        /// <summary>
        /// Uri for the resource file
        /// </summary>
        Uri ResourceFileUri { get; }

        /// <summary>
        /// URi for the localisation file
        /// </summary>
        Uri LocalisationFileUri { get; }

        /// <summary>
        /// URi for the meta data file
        /// </summary>
        Uri MetadataFileUri { get; }

        /// <summary>
        /// URI for the ODC file
        /// </summary>
        Uri OdcFileUri { get; }

        #endregion

        /// <summary>
        /// UUID of the object
        /// </summary>
        Uuid Uuid { get; }

        /// <summary>
        /// The HomeDataKit version the object was saved with
        /// </summary>
        string LanvalioVersion { get; }

        /// <summary>
        /// The object file version, as stored in the object file
        /// </summary>
        string ObjectFileVersion { get; }

        /// <summary>
        /// Whether the object has unsaved modifications to its component, resource
        /// localisation or meta data files
        /// </summary>
        bool Dirty { get; }

        /// <summary>
        /// Whether the object has unsaved modifications to its ODC file
        /// </summary>
        bool OdcDirty { get; }

        /// <summary>
        /// List (map) of components available to the object
        /// </summary>
        Dictionary<string, ObjectComponent> Components { get; }

        /// <summary>
        /// List of local and external resources used by the object
        /// </summary>
        List<ObjectResource> Resources { get; }

        /// <summary>
        /// List of only local resources used by the object
        /// </summary>
        List<ObjectResource> LocalResources { get; }

        /// <summary>
        /// List of only external resources used by the object
        /// </summary>
        List<ObjectResource> ExternalResources { get; }

        /// <summary>
        /// List of the objects localised items
        /// </summary>
        List<ObjectLocalisedItem> LocalisedItems { get; }

        /// <summary>
        /// List of the objects meta data
        /// </summary>
        ObjectMetadata Metadata { get; }

        /// <summary>
        /// The objects Odc data
        /// </summary>
        Odc Odc { get; }

        /// <summary>
        /// Reports whether this object was made from a template; the template lock checks rely on
        /// the header "template" value.
        /// </summary>
        bool CreatedFromTemplate();

        /// <summary>
        /// Gets the specified component
        /// </summary>
        /// <param name="type">Type of the component to return</param>
        /// <returns>The specified component, or null</returns>
        ObjectComponent GetComponent(string type);

        /// <summary>
        /// Gets the resource(s) of a given type
        /// </summary>
        /// <param name="type">Type of resources to return</param>
        /// <returns>Any resources of that type</returns>
        List<ObjectResource> GetResources(string type);

        /// <summary>
        /// Gets the resource with the given name
        /// </summary>
        /// <param name="name">Name of the resource to find</param>
        /// <returns>Found resource, or null</returns>
        ObjectResource GetResource(string name);

        /// <summary>
        /// Gets the localised item for the given reference
        /// </summary>
        /// <param name="reference">The reference of the localised item</param>
        /// <returns>The matching item, or null if not found</returns>
        ObjectLocalisedItem GetLocalisedItem(string reference);

        #region Item factory methods

        /// <summary>
        /// Creates a new component using the taglib
        /// </summary>
        /// <param name="type">Type of the component to create</param>
        /// <returns>Created component</returns>
        ObjectComponent CreateComponent(string type);

        /// <summary>
        /// Adds a component to the object
        /// </summary>
        /// <param name="com">Component to add</param>
        void AddComponent(ObjectComponent com);

        /// <summary>
        /// Adds a component to the object, excluding some tags (added under the derived component)
        /// </summary>
        /// <param name="com">Component to add</param>
        /// <param name="exclusions">Tags to exclude</param>
        void AddComponentWithExclusions(ObjectComponent com, IList<string> exclusions);

        /// <summary>
        /// Adds a component that is loaded from an existing atgi file
        /// </summary>
        /// <param name="com">Component to add</param>
        void AddExistingComponent(ObjectComponent com);

        /// <summary>
        /// Creates a list item to add to the given list
        /// </summary>
        /// <param name="list">Object to add to (to determine what type is needed)</param>
        /// <returns>The list item created</returns>
        object CreateListItem(ObjectList list);

        /// <summary>
        /// Creates a new local resource (add to the object)
        /// </summary>
        /// <param name="type">Type of the resource</param>
        /// <param name="file">File of the resoure</param>
        /// <returns>The new local resource</returns>
        ObjectLocalResource CreateLocalResource(string type, string file);

        /// <summary>
        /// Creates a new external resource (add to the object)
        /// </summary>
        /// <param name="uuid">UUID that the resource should use</param>
        /// <returns>The new external resource</returns>
        ObjectExternalResource CreateExternalResource(string type, string externalName, Uuid uuid);

        /// <summary>
        /// Adds a local resource to the object
        /// </summary>
        /// <param name="res">Resource to add</param>
        void AddLocalResource(ObjectLocalResource res);

        /// <summary>
        /// Adds an external resource to the object
        /// </summary>
        /// <param name="res">Resource to add</param>
        void AddExternalResource(ObjectExternalResource res);

        /// <summary>
        /// Creates a new localised item
        /// </summary>
        /// <param name="reference">The reference name of the new item</param>
        /// <returns>The created item</returns>
        ObjectLocalisedItem CreateLocalisedItem(string reference);

        /// <summary>
        /// Adds a localised item
        /// </summary>
        /// <param name="item">Item to add</param>
        void AddLocalisedItem(ObjectLocalisedItem item);

        /// <summary>
        /// Removes and deletes the given component
        /// </summary>
        /// <param name="com">Component to remove</param>
        void RemoveComponent(ObjectComponent com);

        /// <summary>
        /// Removes and deletes the given resouce
        /// </summary>
        /// <param name="res">Resouce to remove</param>
        void RemoveResource(ObjectResource res);

        /// <summary>
        /// Removes and deletes the given localised item
        /// </summary>
        /// <param name="item">The item to remove</param>
        void RemoveLocalisedItem(ObjectLocalisedItem item);

        /// <summary>
        /// Adds an object bag to the given parent
        /// </summary>
        /// <param name="name">Name of the object bag</param>
        /// <param name="parent">Parent for the bag to be added under</param>
        /// <returns>The new object bag</returns>
        ObjectBag AddObjectBag(string name, IParentable parent);

        /// <summary>
        /// Adds an object bag to the given parent
        /// </summary>
        /// <param name="objectBag">Object bag to be added</param>
        /// <param name="parent">Parent for the bag to be added under</param>
        /// <returns>The new object bag</returns>
        ObjectBag AddExistingObjectBag(ObjectBag objectBag, IParentable parent);

        /// <summary>
        /// Adds an object list to the given parent
        /// </summary>
        /// <param name="name">Name of the object list</param>
        /// <param name="parent">Parent for the list to be added under</param>
        /// <returns>The new object list</returns>
        ObjectList AddObjectList(string name, IParentable parent);

        /// <summary>
        /// Adds an object list to the given parent
        /// </summary>
        /// <param name="list">Object list to be added</param>
        /// <param name="parent">Parent for the list to be added under</param>
        /// <returns>The new object list</returns>
        ObjectList AddExistingObjectList(ObjectList list, IParentable parent);

        #endregion

        #region Removal checking operations

        /// <summary>
        /// Determines if the given component can be removed, based on whether
        /// it is required for the template object or not.
        /// </summary>
        /// <param name="com">Component to check</param>
        /// <returns>True if can be removed, false otherwise</returns>
        bool CanRemoveComponent(ObjectComponent com);

        /// <summary>
        /// Determines if the given resource can be removed, based on whether
        /// it is required for the template object or not.
        /// </summary>
        /// <param name="resource">Resource to check</param>
        /// <returns>True if can be removed, false otherwise</returns>
        bool CanRemoveResource(ObjectResource resource);

        #endregion

        #region Object methods

        /// <summary>
        /// Sets the defulat language for the object
        /// </summary>
        /// <param name="lang">The language to set</param>
        void SetDefaultLanguage(string lang);

        #endregion

        /// <summary>
        /// Event handler for component changing
        /// </summary>
        /// <param name="sender">The sender of the component change</param>
        /// <param name="e">The details of the changed component</param>
        void ComponentChanged(object sender, ComponentEventArgs e);

        /// <summary>
        /// Event handler for resource changing
        /// </summary>
        /// <param name="sender">The sender of the resource change</param>
        /// <param name="e">The details of the changed resource</param>
        void ResourceChanged(object sender, ResourceEventArgs e);

        /// <summary>
        /// Event handler for localised item changing
        /// </summary>
        /// <param name="sender">The sender of the localised item change</param>
        /// <param name="e">The details of the changed localised item</param>
        void LocalisedItemChanged(object sender, LocalisedItemEventArgs e);

        /// <summary>
        /// Event handler for meta data changing
        /// </summary>
        /// <param name="sender">The sender of the meta data change</param>
        /// <param name="e">The details of the changed meta data</param>
        void MetadataChanged(object sender, MetadataChangedEventArgs e);

        /// <summary>
        /// Gets the name of the object in the given language
        /// </summary>
        /// <param name="language">Language to get the name for</param>
        /// <returns>Name - or null if not found</returns>
        string GetName(string language);

        #region Save operations

        /// <summary>
        /// Saves whichever files are dirty
        /// </summary>
        void Write();

        /// <summary>
        /// Saves the object with a new UUID
        /// </summary>
        /// <param name="uuid">New UUID for the object</param>
        void WriteAs(Uuid uuid);

        /// <summary>
        /// Saves the whole object or selected file types
        /// </summary>
        /// <param name="forceObject">Wether or not to save the object file</param>
        /// <param name="forceResource">Wether or not to save the resource file</param>
        /// <param name="forceLocalisation">Wether or not to save the localisation file</param>
        /// <param name="forceMetadata">Wether or not to save the metadata file</param>
        /// <param name="forceOdc">Wether or not to save the odc file</param>
        void ForceWrite(bool forceObject, bool forceResource, bool forceLocalisation, bool forceMetadata, bool forceOdc);

        #endregion

        /// <summary>
        /// Closes the object
        /// </summary>
        void Close();
    }
}
