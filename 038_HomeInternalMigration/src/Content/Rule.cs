/*
 * One version constraint, made of an operator and a System.Version operand, tested against a
 * candidate version string.
 */
using System;

namespace Home.Internal.Migration.Content
{
    public class Rule
    {
        /// <summary>
        /// new Version throws for strings that are not two to four numeric parts, so a rule such as
        /// "1" fails to construct.
        /// </summary>
        public Rule( string op, string version )
        {
            m_operator = op;
            m_version  = new Version( version );
        }


        public override string ToString()
        {
            return String.Format( "{0} {1}", m_operator, m_version );
        }
        

        /// <summary>
        /// An unrecognised operator makes every test return false. Version leaves missing parts as
        /// -1, so "1.2" compares less than "1.2.0".
        /// </summary>
        public bool Test( string version )
        {
            Version v = new Version( version );

            if ( m_operator == ">" )
            {
                return ( v > m_version );
            }
            if ( m_operator == ">=" )
            {
                return ( v >= m_version );
            }
            if ( m_operator == "<" )
            {
                return ( v < m_version );
            }
            if ( m_operator == "<=" )
            {
                return ( v <= m_version );
            }
            if ( m_operator == "=" )
            {
                return ( v == m_version );
            }
            if ( m_operator == "!=" )
            {
                return ( v != m_version );
            }

            return false;
        }

        string  m_operator;
        Version m_version;
    }
}
