/*
 * Defines what an editor document uses to reach its backing data. That covers the runtime
 * repertoire, emotes and circuit file paths and the object definition. It also covers operations
 * for loading, saving and exporting the document, and for listing and editing localisation items,
 * animation resources and animation registers. The base class only stores the paths and the object
 * definition; subclasses fill these in and implement every operation.
 */
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Home.Editors.RepertoireEditor.IO.Export;
using Home.Editors.RepertoireEditor.Helpers;
using Belravel.Atf;
using Belravel.Atf.Applications;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWatcher;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.Route;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard;
using Home.Editors.RepertoireEditor.IO.Import;
using Home.Editors.RepertoireEditor.Browser;

namespace Home.Editors.RepertoireEditor.IO.DocumentProvider
{
    public abstract class DocumentProvider
    {
        protected string m_repertoireFilepath;
        protected string m_emotesFilepath;
        protected string m_repertoireCircuitFilepath;
        /// <summary>
        /// The open circuit document; it is protected so subclasses can set and save it.
        /// </summary>
        protected Document m_document;
        protected IObjectDef m_objectDef;

        public string RepertoireCircuitFilepath
        {
            get { return m_repertoireCircuitFilepath; }
            set { m_repertoireCircuitFilepath = value; }
        }

        public string EmotesFilepath
        {
            get { return m_emotesFilepath; }
            set { m_emotesFilepath = value; }
        }

        public string RepertoireFilepath
        {
            get { return m_repertoireFilepath; }
            set { m_repertoireFilepath = value; }
        }

        public IObjectDef ObjectDef
        {
            get { return m_objectDef; }
            set { m_objectDef = value; }
        }

        /// <summary>
        /// In the object editor implementation, false means the user cancelled a dialog or a
        /// required resource was missing.
        /// </summary>
        public abstract bool Initialise();
        public abstract void Save();
        public abstract void SaveObject();
        public abstract bool Export();
        public abstract IDocument Load();
        public abstract List<ObjectLocalisedItem> GetLocalisationData();
        public abstract ObjectLocalisedItem GetLocalisationData(string reference);
        public abstract List<ObjectResource> GetAnimationResources();
        public abstract bool AddAnimationResource(ObjectResource resource);
        public abstract bool DeleteAnimationResource(ObjectResource resource);
        public abstract Dictionary<string, IRegister> GetAnimationRegisters();
        public abstract bool AddAnimationRegister(IRegister register);
        public abstract bool DeleteAnimationRegister(IRegister register);
        public abstract bool UpdateAnimationRegister(string registerIdentifier, IRegister register);

        /// <summary>
        /// Each factory may return null; the object editor implementation does so when the object
        /// definition file is not writable.
        /// </summary>
        public abstract IRegister CreateDefaultStringRegister(string name);
        public abstract IRegister CreateDefaultNumberRegister(string name);
        public abstract IRegister CreateDefaultIntegerRegister(string name);
        public abstract IRegister CreateDefaultBooleanRegister(string name);

        public abstract bool UsesAnimationPack();
    }
}
