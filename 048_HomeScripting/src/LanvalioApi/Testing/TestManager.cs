/*
 * Keeps a list of tests that is unique by name, raises an event as each new test is added, and
 * runs the tests in insertion order. Run isolates failures: an exception from one test is stored
 * in Exceptions under that test's name, and the next test still runs.
 */
using System;
using System.Collections.Generic;

namespace LanvalioApi.Testing
{
    public class TestAddedEventArgs: EventArgs
    {

        public TestAddedEventArgs(Test test)
        {
            m_test = test;
        }

        public Test Test { get { return m_test; } set { m_test = value; } }
        private Test m_test;
    }

    public class TestManager
    {
        public event EventHandler<TestAddedEventArgs> OnTestAdded;
     
        public TestManager()
        {
            m_tests = new List<Test>();
            Exceptions =  new Dictionary<string,Exception>();
        }
        public Dictionary<string,Exception> Exceptions { get { return m_exceptions; } set { m_exceptions = value; } }

        /// <summary>
        /// Matches on Name only, so a different Test object with a name already in use counts as
        /// present.
        /// </summary>
        private bool TestExists(Test test)
        {

            foreach (Test scan in m_tests)
            {
                if (scan.Name == test.Name)
                {
                    return true;
                }

            }
            return false;
        }

        private void InvokeTestAdded(Test test)
        {
            if(OnTestAdded != null)
            {
                // The sender passed is null, so handlers must take the test from the event args.
                OnTestAdded(null,new TestAddedEventArgs(test));
            }
        }
       
        public IEnumerator<Test> GetEnumerator()
        {
            return m_tests.GetEnumerator();
        }

        public void AddTest(Test test)
        {
            
            // A test whose name is already registered is dropped silently and raises no event.
            if (TestExists(test) == false)
            {
                m_tests.Add(test);
                InvokeTestAdded(test);
            }
        }

        public void Run()
        {
            foreach (Test scan in m_tests)
            {
                try
                {
                    scan.Run();
                }
                catch(Exception z)
                {
                    // Uses indexer assignment, so a repeated Run overwrites the earlier exception
                    // for that name instead of throwing on a duplicate key.
                    Exceptions[scan.Name] = z;
                }
            }
        }

        private List<Test> m_tests;
        private Dictionary<string,Exception> m_exceptions;
    }
}
