/*
 * Answers the Python help command from generated documentation and writes each reply to the
 * command's output stream as ASCII bytes. It remembers the last type a command named, so a later
 * bare method name is looked up on that type; an empty or unrecognized command clears that
 * context. Type names are matched without regard to case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Home.Scripting.Attributes;
using Home.Scripting.Documentation;
using Microsoft.Scripting.Hosting;
using System.Reflection;
using static Belravel.Atf.Applications.BasicPythonService;
using Home.Core;

namespace Home.Scripting.ServiceHelper
{       
    public class HelpServiceProvider
    {
        public HelpServiceProvider(Dictionary<Assembly, List<Type>> registeredTypes)
        {            
            m_documentation = new Documentation.Documentation(registeredTypes);
        }

        private static void WriteStringToStream(string value, Stream stream)
        {
            // ASCII encoding turns any non-ASCII character into a question mark.
            byte[] data = Encoding.ASCII.GetBytes(value);
            // write result to stream
            stream.Write(data, 0, data.Length);
        }

        public void HandleHelpCommand(object sender, PythonHelpCommandArgs args)
        {            
            // An upper-cased copy used for all lookups; null becomes empty here, but the emptiness
            // test below reads the original Command.
            string command = (args.Command ?? string.Empty).ToUpper();

            // no command specified, provide overview
            if(string.IsNullOrEmpty(args.Command))
            {
                string overview = m_documentation.Overview();
                WriteStringToStream(overview, args.OutStream);
                m_contextTypeName = string.Empty;
                return;
            }

            if(command.Contains(".") == true)
            {
                // Only a "Type.Method" form with exactly two parts and a known type is handled
                // here, and it leaves the context untouched. For example, "WIDGET.START" returns
                // the docs for Start, while "A.B.C" falls through to the checks below.
                string[] parsedCommand = command.Split('.');
                if((parsedCommand.Length == 2) && (m_documentation.GetTypeNames().Contains(parsedCommand[0], StringComparer.OrdinalIgnoreCase) == true))
                {
                    string methodDoc = m_documentation.ForMethodOfType(parsedCommand[0], parsedCommand[1]);
                    WriteStringToStream(methodDoc, args.OutStream);
                    return;
                }
            }

            if(m_documentation.GetTypeNames().Contains(command, StringComparer.OrdinalIgnoreCase) == true)
            {
                m_contextTypeName = command;
                string typeDoc = m_documentation.ForType(command);
                WriteStringToStream(typeDoc, args.OutStream);                
            }
            else if(string.IsNullOrEmpty(m_contextTypeName) == false)
            {
                // A bare name after a type lookup, such as "START" after "WIDGET", is treated as a
                // method of that remembered type.
                string methodDoc = m_documentation.ForMethodOfType(m_contextTypeName, command);
                WriteStringToStream(methodDoc, args.OutStream);                   
            }
            else
            {
                WriteStringToStream(string.Format("{0}{1} not recognized", s_newLine, command), args.OutStream);
                m_contextTypeName = string.Empty;
            }
        }

        private string m_contextTypeName;
        private Documentation.Documentation m_documentation;

        /// <summary>
        /// Starts the not-recognized message on a new line, with the interpreter's "&gt;&gt;&gt; "
        /// prompt in front.
        /// </summary>
        private static string s_newLine = Environment.NewLine + ">>> ";
    }
}
