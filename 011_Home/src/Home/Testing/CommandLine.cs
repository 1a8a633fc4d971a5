using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Home.Core.Process;//for ProcessRunner

namespace Home.Testing
{
    /// <summary>
    /// Static helpers that turn command-line text into argument arrays and run a process while
    /// capturing its output.
    /// </summary>
    public class CommandLine
    {
        /// <summary>
        /// Parses a file into a set of arguments, as was originally supplied from the commandline. Use .Tokenise() to go the other way.
        /// This function will open the specified file and pass it onto .Tokenise().
        /// </summary>
        /// <param name="filename">The name of the file to tokenise into an array</param>
        /// <returns>Returns an array of all found tokens. Will return an empty array (anticipated) if nothing is found.</returns>
        public static string[] TokeniseFile( string filename )
        {
            // The reader is not disposed here, so the file handle stays open until the reader is
            // collected.
            TextReader ta = new StreamReader( filename );
            string data = ta.ReadToEnd();
            return Tokenise( data );
        }

        /// <summary>
        /// Splits text contained in the given TextReader into a set of arguments, as was originally supplied from the commandline.
        /// This function will perform .ReadToEnd() on the datareader object, and then pass that onto .Tokenise(string data).
        /// </summary>
        /// <param name="datareader">The TextReader object to tokenise, such as StringReader or FileReader</param>
        /// <returns>Returns an array of all found tokens. Will return an empty array (anticipated) if nothing is found.</returns>
        public static string[] Tokenise( TextReader datareader )
        {
            string data = datareader.ReadToEnd();
            return Tokenise( data );
        }


        /// <summary>
        /// Splits a string of text into a set of arguments, as was originally supplied from the commandline.
        /// </summary>
        /// <param name="data">The string of text to tokenise</param>
        /// <returns>Returns an array of all found tokens. Will return an empty array (anticipated) if nothing is found.</returns>
        public static string[] Tokenise( string data )
        {
            // Built up one character at a time and flushed into tokens whenever unquoted
            // whitespace ends it.
            string token = "";// the current text identified as a token

            List<string> tokens = new List<string>();

            bool inQuote = false;      //a double-quote has opened
            // Only a following double-quote consumes the backslash; before any other character the
            // backslash is kept, so "a\b" stays "a\b".
            bool escapeNextChar = false;    //the current character is a backslash, escape the next one

            //A token is a group of characters between whitespace.
            //Double-quotes keeps whitespace as part of a token rather than being a whitespace breaker.
            //A backslash character before a double-quote character will escape it, and pass through the double-quote in a token
            foreach ( char chr in data )
            {
                switch ( chr )
                {
                    case '\"':
                        if ( escapeNextChar == false )
                        {
                            // The quote character itself is never added to the token; it only
                            // toggles whether whitespace splits, so "a b"c gives the single token
                            // a bc.
                            inQuote = !inQuote;
                        }
                        else
                        {
                            token += '"';//escaped quote, add to char and proceed
                            escapeNextChar = false;
                        }
                        break;
                    case '\\':
                        // A second backslash just re-sets the flag, so "\\" followed by a letter
                        // yields a single backslash, not two.
                        escapeNextChar = true;
                        break;
                    default:
                        if ( escapeNextChar ) //add in the skipped backslash if it's a normal character
                        {
                            token += '\\';
                            escapeNextChar = false;
                        }

                        if ( inQuote ) //add all whitespace if we're in a double-quote
                        {
                            token += chr;
                        }
                        else
                        {
                            string str = chr.ToString();
                            // Matches one character against \s, so tabs and newlines also split
                            // tokens, not just spaces.
                            Match m = Regex.Match( str, @"\s+" );
                            if ( m.Success )
                            {
                                // Runs of whitespace produce no empty tokens, and an empty quoted
                                // pair "" adds nothing either.
                                if ( token != "" )
                                {
                                    tokens.Add( token );
                                    token = "";
                                }
                            }
                            else
                            {
                                token += chr;
                            }
                        }
                        break;
                }
            }
            //add in trailing backslash, just incase
            if ( escapeNextChar ) { token += '\\'; }

            // The last token has no whitespace after it, so it must be flushed here; empty input
            // returns an empty array.
            if ( token != "" ) //add in token at the end, since loops end at data without a whitespace after
            {
                tokens.Add( token );
                token = "";
            }

            return tokens.ToArray();
        }


        /// <summary>
        /// Standard output and standard error go into one list in the order the handlers add them,
        /// so the two streams are interleaved; the return value is the runner's exit code.
        /// </summary>
        public static int RunProcess( string exe, string args, out string[] output )
        {
            List<string> messages = new List<string>();
            ProcessRunner runner = new ProcessRunner( exe, args );
            runner.OnStandardOutMsgReceived += msg => messages.Add( msg );
            runner.OnStandardErrMsgReceived += msg => messages.Add( msg );
            int ret = runner.Run();
            output = messages.ToArray();
            return ret;
        }
    }
}
