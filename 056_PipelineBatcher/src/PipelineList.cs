/*
 * Defines a named, ordered group of pipeline steps that tasks refer to by Name, matched exactly.
 * Construct returns a new empty instance on each read, which DataGuiController uses to create
 * entries for its New button.
 */
using System.Collections.Generic;

namespace PipelineBatcher
{
    public class PipelineList : INameable< PipelineList>
    {
        private string _name = "No name";
        private List<Pipeline> _pipelineList = new List<Pipeline>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<Pipeline> List
        {
            get { return _pipelineList; }
            set { _pipelineList = value; }
        }

        public PipelineList Construct
        {
            get { return new PipelineList(); }
        }
    }
}
