/*
 * Wraps an editor module and exposes a checked subset of its operations to scripts: position, name
 * and delete. It also provides guards for derived modules to use. Each public member first calls
 * IsOperationValid, which throws unless the wrapped module's DOM root is a Document. Rename and
 * delete are further gated by a ModuleActionsTag on the module's DOM type. Compatibility checks
 * compare the object definition and target rig read from the root document's provider, and
 * connection checks search the parent circuit's connection list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Belravel.Atf;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor;
using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Custom;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Scripting.Attributes;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;

using LanvalioApi.Core.Collections;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// Exposes a limited set of functionality from the base module.  Inheriting from this module is the equivalent of inheriting from Module.
    /// </summary>
    public abstract class BaseModule
    {
        /// <summary>
        /// The wrapped editor module. The helpers here read its DomNode, so it must be set before
        /// they are used; the constructor sets it.
        /// </summary>
        private Home.Editors.RepertoireEditor.Module m_module;

        /// <summary>
        /// For internal use only.  Constructs a module from an actual RepertoireEditor Module.
        /// </summary>
        internal BaseModule(Home.Editors.RepertoireEditor.Module module)
        {

                Module = module;

        }

        internal Home.Editors.RepertoireEditor.Module Module
        {

                get { return m_module; }

                set { m_module = value; }

        }

        /// <summary>
        /// Permission comes only from the ModuleActionsTag on the module's DOM type; a type with no
        /// tag counts as not deletable.
        /// </summary>
        protected bool CanDelete()
        {

                ModuleActionsTag tag = m_module.DomNode.Type.GetTag<ModuleActionsTag>();
                if(tag != null && tag.AllowDelete){ return true; }

                return false;

        }

        /// <summary>
        /// Same rule for renaming: no tag, or AllowRename false, gives false.
        /// </summary>
        protected bool CanRename()
        {

                ModuleActionsTag tag = m_module.DomNode.Type.GetTag<ModuleActionsTag>();
                if(tag != null && tag.AllowRename){ return true; }

                return false;

        }

        /// <summary>
        /// Throws exceptionString if the parent circuit has any inbound connection to pin on
        /// module. A module whose parent is not a Circuit passes without a check.
        /// </summary>
        protected void CheckIsConnectedInBound(Module module, Pin pin, string exceptionString)
        {

                Circuit module_parent = module.DomNode.Parent.As<Circuit>();
                if(module_parent != null)
                {

                        Connection connection_det = ConnectionListHelper.GetInBoundConnectionFor(module, pin, module_parent.Connections);
                        if(connection_det != null)
                        {

                                throw new Exception(exceptionString);

                        }

                }

        }

        /// <summary>
        /// Outbound counterpart of CheckIsConnectedInBound, with the same rule for a parent that is
        /// not a Circuit.
        /// </summary>
        protected void CheckIsConnectedOutBound(Module module, Pin pin, string exceptionString)
        {

                Circuit module_parent = module.DomNode.Parent.As<Circuit>();
                if(module_parent != null)
                {

                        Connection connection_det = ConnectionListHelper.GetOutBoundConnectionFor(module, pin, module_parent.Connections);
                        if(connection_det != null)
                        {

                                throw new Exception(exceptionString);

                        }

                }

        }

        /// <summary>
        /// Never returns false. A module whose DOM root is not a Document, such as one removed from
        /// its tree, raises s_openRepertoireException instead, so callers use this as a guard.
        /// </summary>
        protected bool IsOperationValid()
        {

                DomNode root = m_module.DomNode.GetRoot();
                if(!root.Is<Document>())
                {

                        throw new Exception(s_openRepertoireException);

                }

                return true;

        }

        /// <summary>
        /// Both modules must share the object definition's Uuid and the target rig string. For
        /// example, the same Uuid with different rigs throws. Two modules without an object editor
        /// provider both report an empty rig and pass the rig test.
        /// </summary>
        protected void CheckCompatibleWith(BaseModule module)
        {

                Home.Object.IObjectDef dest_obj = GetObject();
                System.String dstRig = GetTargetRig();

                Home.Object.IObjectDef src_obj = module.GetObject();
                System.String srcRig = module.GetTargetRig();

                if((dest_obj.Uuid == src_obj.Uuid) && (dstRig == srcRig))
                    return;

                throw new Exception(s_mismatchRepertoireException);

        }

        /// <summary>
        /// Returns the rig entry of the provider's CurrentTargetRig. The result is empty when the
        /// root is not a Document or the provider is not an ObjectEditorDocumentProvider, and null
        /// when the entry is not a string.
        /// </summary>
        internal System.String GetTargetRig()
        {

                DomNode root = m_module.DomNode.GetRoot();

                if(root.Is<Document>())
                {

                        Document activated = root.As<Document>();
                        if(activated.DocumentProvider != null && activated.DocumentProvider is ObjectEditorDocumentProvider)
                        {

                                ObjectEditorDocumentProvider openableObject = activated.DocumentProvider as ObjectEditorDocumentProvider;
                                return openableObject.CurrentTargetRig["rig"] as string;

                        }

                }

                return string.Empty;

        }

        /// <summary>
        /// Returns null when the root is not a Document or the document has no provider.
        /// </summary>
        internal Home.Object.IObjectDef GetObject()
        {

                Home.Object.IObjectDef returnObj = null;

                DomNode root = m_module.DomNode.GetRoot();

                if(root.Is<Document>())
                {

                        Document activated = root.As<Document>();
                        if(activated.DocumentProvider != null)
                        {

                                returnObj = activated.DocumentProvider.ObjectDef;

                        }

                }

                return returnObj;

        }

        /// <summary>
        /// Messages for the IsOperationValid and CheckCompatibleWith exceptions.
        /// </summary>
        private static System.String s_openRepertoireException = "Attempt to perform an operation on an inaccessible module.";
        private static System.String s_mismatchRepertoireException = "Attempt to assign a module from another repertoire.";

        #region  Public interface

                /// <summary>
                /// Get or set the position of the module
                /// </summary>
                [LanvalioVersion("1.65")]
                [LanvalioPropertyDoc("Position", "Get or set the position of the module")]
                [LanvalioAccess(LanvalioAccessType.Public)]
                public Point Position
                {

                        get
                        {

                                this.IsOperationValid();
                                return Module.Position;

                        }

                        set
                        {

                                this.IsOperationValid();
                                Module.Position = value;
                                Module.Synchronize();

                        }

                }

                /// <summary>
                /// Get or set the name of the module
                /// </summary>
                [LanvalioVersion("1.65")]
                [LanvalioPropertyDoc("Name", "Get or set the name of the module")]
                [LanvalioRemark(RemarkSeverity.Normal, "Some module names are read-only and will throw an exception if edited")]
                [LanvalioAccess(LanvalioAccessType.Public)]
                public string Name
                {

                        get
                        {

                                this.IsOperationValid();
                                return Module.Name;

                        }

                        set
                        {

                                this.IsOperationValid();

                                // The rename is refused before anything is assigned, so a rejected
                                // call leaves the module's name unchanged.
                                if(!this.CanRename())
                                {

                                        throw new Exception(string.Format("Module \"{0}\" is not allowed to be renamed", m_module.Name));

                                }

                                Module.Name = value;
                                Module.Synchronize();

                        }

                }

                /// <summary>
                /// Delete this module and all connections to/from it
                /// </summary>
                [LanvalioVersion("1.65")]
                [LanvalioMethodDoc("Delete", "Delete this module and all connections to/from it")]
                [LanvalioAccess(LanvalioAccessType.Public)]
                [LanvalioAuthor("module.author@studio.example")]
                virtual public void Delete()
                {

                        this.IsOperationValid();

                        if(!this.CanDelete())
                        {

                                throw new Exception(string.Format("Module \"{0}\" is not allowed to be deleted", this.m_module.Name));

                        }

                        // If the module's parent is not a Circuit, no connections are searched and
                        // only the module itself is removed.
                        Circuit myCircuit = Module.DomNode.Parent.As<Circuit>();
                        IList<Connection> connections = myCircuit != null ? ConnectionListHelper.GetConnectionsWithModule(this.Module, myCircuit.Connections) : new List<Connection>();

                        // Connections are collected first and removed before the module, so none
                        // is left in the circuit pointing at a removed module.
                        foreach(Connection connection in connections)
                        {

                                connection.DomNode.RemoveFromParent();

                        }

                        this.Module.DomNode.RemoveFromParent();

                }

        #endregion
    }
}
