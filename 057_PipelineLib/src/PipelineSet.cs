/*
 * Holds the pipelines and runs one of them. PipelineSet finds a pipeline by its exact name. A
 * Pipeline lists its process references, DCC commands, validations and UI overrides, all
 * XML-serialized. Execute walks the process references in order, resolving each process with the
 * given string resolver and letting the listener decide whether it runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Remoting.Messaging;
using System.Threading;

namespace PipelineLib
{
    [Serializable]
    public class PipelineSet : List<Pipeline>
    {
        /// <summary>
        /// Case-sensitive match; the first hit wins and the result is null if there is none.
        /// HomePipeline.GetNamedPipeline searches case-insensitively.
        /// </summary>
        public Pipeline this[string name]
        {
            get
            {
                foreach (Pipeline pipeline in this)
                    if (pipeline.Name == name)
                        return pipeline;
                return null;
            }
        }
    }

    [Serializable]
    public class Pipeline
    {
        #region Attributes

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [XmlAttribute("profile")]
        public string Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
        [XmlAttribute("displayIndex")]
        public int DisplayIndex
        {
            get { return _displayIndex; }
            set { _displayIndex = value; }
        }
        public string Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        private string _name;
        private string _profile;
        private int _displayIndex;
        private string _editor;
        #endregion

        #region Elements

        [XmlArrayItem("DccCommand")]
        public DccCommandReferenceSet DccCommands
        {
            get { return _cmdRef; }
            set { _cmdRef = value; }
        }
        [XmlArrayItem("Process")]
        public ProcessReferenceSet ProcessSet
        {
            get { return _stages; }
            set { _stages = value; }
        }
        public List<Validation> Validations
        {
            get { return _validations; }
            set { _validations = value; }
        }
        public UiOverrides UiOverrides
        {
            get { return _filters; }
            set { _filters = value; }
        }

        #endregion

        #region Members

        private ProcessReferenceSet _stages = new ProcessReferenceSet();
        private DccCommandReferenceSet _cmdRef = new DccCommandReferenceSet();
        private List<Validation> _validations = new List<Validation>();
        private UiOverrides _filters = new UiOverrides();

        #endregion

        /// <summary>
        /// Progress is reported before each step with a zero-based index, so three steps give
        /// (0,3), (1,3) and (2,3). A step runs only if OnExecuteTask returns true, and
        /// OnExecutedTask follows only steps that ran. The cancel handle is passed on to each
        /// process's Execute. The listener must not be null.
        /// </summary>
        public void Execute(StringResolver resolver, PipelineProgressListener listener, WaitHandle cancelEvent)
        {
            for (int i = 0; i < ProcessSet.Count; i++)
            {
                listener.OnPipelineProgress(i, ProcessSet.Count);

                ProcessReference procRef = ProcessSet[i];
                Process newProcess = procRef.Process.Resolve(resolver);

                // The listener receives the resolved process and the reference's group, which is
                // the unit that export presets tick or untick.
                if (listener.OnExecuteTask(newProcess, procRef.Group))
                {
                    newProcess.Execute(resolver, listener, cancelEvent);
                    listener.OnExecutedTask(newProcess, procRef.Group);
                }
            }
        }
    }
}
