/*
 * Event argument types for the object database: a record count, a rebuild message, and a batch of
 * update jobs. Each job pairs an object UID with a job type. Two jobs are equal when both UID and
 * type match, but the hash uses the UID alone. Jobs for the same object with different types
 * therefore share a hash value yet stay distinct in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Pridaren.Dom;

namespace Home.ObjectDB
{
    public class HomeObjectDBEventArgs : EventArgs
    {
        private int m_RecordCount;

        public int RecordCount
        {
            get { return m_RecordCount; }
            set { m_RecordCount = value; }
        }
    }

    public class HomeObjectDBRebuildEventArgs : EventArgs
    {
        private string m_Msg;

        public HomeObjectDBRebuildEventArgs(string msg)
        {
            m_Msg = msg;
        }

        public string Message
        {
            get { return m_Msg; }
        }
    }

    public class HomeObjectDBUpdateEventArgs : EventArgs
    {
        private List<DBUpdateJobItem> m_jobsProcessed;

        public HomeObjectDBUpdateEventArgs(List<DBUpdateJobItem> jobList)
        {
            m_jobsProcessed = jobList;
        }

        /// <summary>
        /// Each read returns a new array, so callers cannot add or remove jobs through it. The
        /// constructor keeps a reference to the caller's list rather than a copy.
        /// </summary>
        public DBUpdateJobItem[] Jobs
        {
            get { return m_jobsProcessed.ToArray(); }
        }
    }

    public class DBUpdateJobItem
    {
        private string m_objUID;
        private DBUpdateJobType m_Type;

        /// <summary>
        /// Leaves the UID null and the type None. The setters are internal, so only this assembly
        /// fills a job in.
        /// </summary>
        internal DBUpdateJobItem()
        {
            m_objUID = null;
            m_Type = DBUpdateJobType.None;
        }

        internal DBUpdateJobItem(string objUID, DBUpdateJobType type)
        {
            m_objUID = objUID;
            m_Type = type;
        }

        public string ObjUID
        {
            get { return m_objUID; }
            internal set { m_objUID = value;  }
        }

        public DBUpdateJobType Type
        {
            get { return m_Type; }
            internal set { m_Type = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            else
            {
                bool equal = false;
                DBUpdateJobItem d = (DBUpdateJobItem)obj;
                if ((d.m_objUID == m_objUID) &&
                    (d.m_Type == m_Type))
                    equal = true;

                return equal;
            }
        }

        public override int GetHashCode()
        {
            // Hashing by UID alone still gives equal jobs (same UID and type) equal hashes, as
            // Equals requires.
            return m_objUID.GetHashCode();
        }
    }


}
