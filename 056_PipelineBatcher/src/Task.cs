/*
 * Links an asset list and a pipeline list by name. When the script is built, those names are
 * matched exactly against each list's Name. A task whose Enabled flag is off produces no proc and
 * no call.
 */
namespace PipelineBatcher
{
    public class Task
    {
        private string _catalogueName;
        private string _pipelineName;
        private bool _enabled;

        public string CatalogueName
        {
            get { return _catalogueName; }
            set { _catalogueName = value; }
        }

        public string PipelineName
        {
            get { return _pipelineName; }
            set { _pipelineName = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }
}
