/*
 * Defines a named, ordered group of tasks. Its index in Data.TaskLists and each task's index
 * within it form the BatchTask_ proc names, so reordering renames procs. Construct yields a new
 * empty list for the New button.
 */
using System.Collections.Generic;

namespace PipelineBatcher
{
    public class TaskList : INameable<TaskList>
    {
        private string _name = "No name";
        private List<Task> _taskList = new List<Task>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<Task> List
        {
            get { return _taskList; }
            set { _taskList = value; }
        }

        public TaskList Construct
        {
            get { return new TaskList(); }
        }
    }
}
