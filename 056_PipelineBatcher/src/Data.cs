/*
 * Serves as the root object that XmlSerializer reads and writes as the whole configuration: three
 * collections of named lists plus the settings. Every field starts as an empty list or a new
 * Settings, so a fresh Data is usable before any load. The public setters let deserialization
 * replace each one.
 */
using System.Collections.Generic;

namespace PipelineBatcher
{
    public class Data
    {
        private List<AssetList> _assetLists = new List<AssetList>();
        private List<PipelineList> _pipelineLists = new List<PipelineList>();
        private List<TaskList> _taskLists = new List<TaskList>();
        private Settings _settings = new Settings();

        public List<AssetList> AssetLists
        {
            get { return _assetLists; }
            set { _assetLists = value; }
        }

        public List<PipelineList> PipelineLists
        {
            get { return _pipelineLists; }
            set { _pipelineLists = value; }
        }

        public List<TaskList> TaskLists
        {
            get { return _taskLists; }
            set { _taskLists = value; }
        }

        public Settings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }
    }
}
