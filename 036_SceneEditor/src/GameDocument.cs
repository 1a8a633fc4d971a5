/*
 * Defines the document type for a game scene, wrapping a DOM collection whose root object can be
 * viewed as IGame. It registers reference and game validators on construction. It exposes the
 * game's grid settings as localised, bound properties for a settings editor. It implements
 * IGameDocument by passing Selection and Recorder through to the base document.
 */
using System;
using System.Drawing;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using Belravel.Atf.Rendering;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Services;
using Pridaren.Games.Editors;
using DomDocument = Pridaren.Dom.DomDocument;

namespace SceneEditor
{
    public class GameDocument : DomDocument, IGameDocument
    {
        /// Construction
        public GameDocument(DomCollection masterCollection, GameEditor editor)
            : base(masterCollection, editor)
        {
            AddValidator(new DomReferenceValidator());
            AddValidator(new GameValidator());
        }

        /// Static methods

        public static DomCollection CreateCollection(Uri uri)
        {
            // Collection creation is handed to the Game interface type for the given URI.
            return Home.Scene.Interfaces.Game.CreateCollection(uri);
        }

        /// Properties

        public IGame Game 
        { 
            get
            {
                // A new IGame interface is created on each access rather than stored.
                return MasterCollection.RootDomObject.CreateInterface<IGame>();
            }
        }

        /// <summary>
        /// Gets document settings as a PropertyDescriptorCollection</summary>
        public override System.ComponentModel.PropertyDescriptorCollection Settings
        {
            get { return new System.ComponentModel.PropertyDescriptorCollection(GetDocumentProperties()); }
        }

        /// Protected methods

        protected override bool OwnsCollection(DomCollection collection)
        {
            // Any collection whose root can be viewed as IGame is claimed by this document; others
            // fall back to the base class rule.
            if (collection.RootDomObject.CanCreateInterface<IGame>())
                return true;

            return base.OwnsCollection(collection);
        }


        /// Private methods

        private System.ComponentModel.PropertyDescriptor[] GetDocumentProperties()
        {
            // Each read of Settings builds a new descriptor array. When the game has a grid, its
            // Size, Subdivisions, Height and Snap properties are bound with localised names, all
            // under the localised 'Grid' category.
            IGrid grid = Game.GridObject;
            if (grid != null)
            {
                return new System.ComponentModel.PropertyDescriptor[]
            {			            
				new BoundPropertyDescriptor(grid, "Size", ApplicationLocalisation.Instance.GetPhrase("Size"), 
					ApplicationLocalisation.Instance.GetPhrase("Grid"), ApplicationLocalisation.Instance.GetPhrase("Size Of Grid Step")),                
				new BoundPropertyDescriptor(grid, "Subdivisions", ApplicationLocalisation.Instance.GetPhrase("Subdivisions"), 
					ApplicationLocalisation.Instance.GetPhrase("Grid"), ApplicationLocalisation.Instance.GetPhrase("Number Of Grid Subdivisions")),
                new BoundPropertyDescriptor(grid, "Height", ApplicationLocalisation.Instance.GetPhrase("Height"), 
					ApplicationLocalisation.Instance.GetPhrase("Grid"), ApplicationLocalisation.Instance.GetPhrase("Height Of Grid")),
                new BoundPropertyDescriptor(grid, "Snap", ApplicationLocalisation.Instance.GetPhrase("Snap"), 
					ApplicationLocalisation.Instance.GetPhrase("Grid"), ApplicationLocalisation.Instance.GetPhrase("Snap To Grid")),
		      	 };
            }
            // Without a grid the settings are an empty collection, not null.
            return new System.ComponentModel.PropertyDescriptor[0];
        }
        #region IGameDocument Members

        /// <summary>
        /// These are explicit implementations, so they are only reached through IGameDocument, and
        /// they return the base document's Selection and Recorder.
        /// </summary>
        Belravel.Atf.Selection<Belravel.Atf.Path<Pridaren.Dom.DomObject>> IGameDocument.Selection
        {
            get { return base.Selection; }
        }

        Pridaren.Editors.Commands.LogicalCommandRecorder<Belravel.Atf.Path<Pridaren.Dom.DomObject>> IGameDocument.Recorder
        {
            get { return base.Recorder; }
        }

        #endregion
    }
}
