/*
 * Describes one step of a pipeline list: a command string, how many times to emit it, an on/off
 * flag and a note. GetTaskScript adds DccCommand to the commands array Repeat times when Enable is
 * set; a Repeat of zero or less adds nothing.
 */
namespace PipelineBatcher
{
    public class Pipeline
    {
        private string _command;
        private int _repeat;
        private bool _enable;
        private string _comment;

        public string DccCommand
        {
            get { return _command; }
            set { _command = value; }
        }

        public int Repeat
        {
            get { return _repeat; }
            set { _repeat = value; }
        }

        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
    }
}
