/*
 * Holds the outcome of one assertion: the check's name, a detail text, and Result, which is true
 * when Test's Assert helpers recorded the check as passed.
 */
namespace LanvalioApi.Testing
{
    public class TestFixture
    {
        public TestFixture(string name,string detail, bool result)
        {
            Name = name;
            Detail = detail;
            Result = result;

        }
        public string Name { get { return m_name; } set { m_name = value; } }
        public string Detail { get { return m_detail; } set { m_detail = value; } }
        public bool Result { get { return m_result; } set { m_result = value; } }

        private string m_name;
        private string m_detail;
        private bool m_result;
    }
}
