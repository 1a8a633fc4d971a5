/*
 * Holds a named test and the fixtures its checks record. A subclass overrides Run and calls the
 * Assert helpers, and each call appends one TestFixture whose Result marks pass or fail.
 */
using System.Collections.Generic;

namespace LanvalioApi.Testing
{
    public class Test
    {
        public Test(string name)
        {
            m_name = name;
            m_fixtures = new List<TestFixture>();
        }
        public List<TestFixture> Fixtures { get { return m_fixtures; } set { m_fixtures = value; } }
        public string Name { get { return m_name; }set { m_name = value; } }

        /// <summary>
        /// Empty in the base class, so a Test that is not subclassed records no fixtures when
        /// TestManager runs it.
        /// </summary>
        public virtual void Run()
        {
        }

        public void AssertIfFalse(bool result,string name, string details)
        {
            if(result == false)
            {
                m_fixtures.Add(new TestFixture(name, details, false));
            }
            else
            {
                m_fixtures.Add(new TestFixture(name, details, true));
            }
        }

        /// <summary>
        /// The inverse of AssertIfFalse: a true result records a failing fixture (Result false),
        /// and a false result records a passing one.
        /// </summary>
        public void AssertIfTrue(bool result, string name, string details)
        {
            if (result == true)
            {
                m_fixtures.Add(new TestFixture(name, details, false));
            }
            else
            {
                m_fixtures.Add(new TestFixture(name, details, true));
            }

        }
     
        private string m_name;
        private List<TestFixture>m_fixtures;
        
    }
}
