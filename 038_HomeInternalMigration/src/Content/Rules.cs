/*
 * Parses a settings stream into header key/value pairs and a list of Rule objects, then answers
 * whether a version satisfies all of them. Load must run before IsValid, Values or ToString give
 * anything but empty results. Each Load call adds its parsed rules to those already held and
 * replaces the header values.
 */
using System;
using System.Collections.Generic;
using System.IO; 
using System.Text; 

using Home.Core;

namespace Home.Internal.Migration.Content
{
    public class Rules
    {
        public Rules()
        {
            m_values = new Dictionary< string, string >();
            m_rules = new List< Rule >();

            m_settings = new Settings();
        }


        public void Load( Stream stream )
        {
            m_settings.Load( stream );

            m_values = m_settings.GetOptions( "header" );
            
            // Each line must be "LANVALIO <op> <version>" with space separators, for example "LANVALIO >=
            // 1.2.0". Any other line throws InvalidDataException, so one bad line fails the whole
            // load.
            List< string > lines = m_settings.GetStrings( "rules" );
            foreach ( string line in lines )
            {
                ParseRulesLine( line );
            }
        }


        /// <summary>
        /// Rules combine with AND: the first failing rule returns false, and an empty rule list
        /// accepts any version. For example, with "&gt;= 1.2" and "&lt; 2.0", "1.5.3" passes and
        /// "2.0" fails.
        /// </summary>
        public bool IsValid( string version )
        {
            version = CleanVersionString( version );

            foreach ( Rule rule in m_rules )
            {
                if ( !rule.Test( version ) )
                {
                    return false;
                }
            }

            // Matched all rules, return true
            return true;
        }
        

        public Dictionary< string, string > Values
        {
            get { return m_values; }
        }


        /// <summary>
        /// Joins the rules with semicolons and no trailing separator, for example "&gt;= 1.2;&lt;
        /// 2.0"; with no rules it returns an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach ( Rule rule in m_rules )
            {
                builder.Append( rule.ToString() );
                if ( rule != m_rules[ m_rules.Count - 1 ] )
                {
                    builder.Append( ";" );
                }
            }

            return builder.ToString();
        }


        void ParseRulesLine( string line )
        {
            // Empty entries are dropped, so extra spaces between fields are allowed. InvalidLine
            // always throws, so the Add below runs only for three-field lines that start with
            // LANVALIO.
            string[] splitLine = line.Split( new string[] { " " }, StringSplitOptions.RemoveEmptyEntries );
            if ( splitLine.Length != 3 )
            {
                InvalidLine( line );
            }

            if ( splitLine[ 0 ] != "LANVALIO" )
            {
                InvalidLine( line );
            }

            m_rules.Add( new Rule( splitLine[ 1 ], splitLine[ 2 ] ) );
        }


        string CleanVersionString( string version )
        {
            string[] splitVersion = version.Split( new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries );
            if ( splitVersion.Length > 4 )
            {
                return String.Format( "{0}.{1}.{2}.{3}", splitVersion[ 0 ], splitVersion[ 1 ], splitVersion[ 2 ], splitVersion[ 3 ] );
            }
            return version;
        }


        void InvalidLine( string line )
        {
            throw new InvalidDataException( String.Format( "Invalid line in [rules] section:\n {0}", line ) );
        }


        Dictionary< string, string >    m_values;
        List< Rule >                    m_rules;
        Settings                        m_settings;
    }
}
