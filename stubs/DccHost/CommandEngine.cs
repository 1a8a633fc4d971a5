// Stands in for the DCC's command interpreter, which the HomeIpc plug-in hands every call to.
// A command reads: name "string" 12 {"list", "of", "strings"};
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace DccHost
{
    public static class CommandEngine
    {
        static Scene m_scene;
        static string m_id;
        static readonly Queue<string> m_idleQueue = new Queue<string>();
        static bool m_quit;

        internal static void Init(string scenePath, string id)
        {
            m_scene = new Scene(scenePath);
            m_id = id;
        }

        /// <summary>
        /// Runs the command at once on the caller's thread and returns its result.
        /// </summary>
        public static object Execute(string command)
        {
            string name;
            List<object> args = Parse(command, out name);
            object result;
            lock (m_scene)
            {
                result = m_scene.Run(name, args, m_id);
            }
            Console.WriteLine("> {0}\n< {1}", command, Show(result));
            return result;
        }

        /// <summary>
        /// Queues the command to run when the host is idle; the caller does not wait.
        /// </summary>
        public static void ExecuteOnIdle(string command)
        {
            lock (m_idleQueue)
            {
                m_idleQueue.Enqueue(command);
                Monitor.Pulse(m_idleQueue);
            }
        }

        internal static void Quit()
        {
            lock (m_idleQueue)
            {
                m_quit = true;
                Monitor.Pulse(m_idleQueue);
            }
        }

        internal static void RunIdleQueue()
        {
            while (true)
            {
                string command;
                lock (m_idleQueue)
                {
                    while (m_idleQueue.Count == 0 && !m_quit)
                    {
                        Monitor.Wait(m_idleQueue);
                    }
                    if (m_idleQueue.Count == 0)
                    {
                        return;
                    }
                    command = m_idleQueue.Dequeue();
                }
                try
                {
                    Execute(command);
                }
                catch (Exception e)
                {
                    Console.WriteLine("// Error: {0}", e.Message);
                }
            }
        }

        static string Show(object result)
        {
            string[] list = result as string[];
            return list != null ? "{" + string.Join(", ", list) + "}" : Convert.ToString(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits a command into its name and arguments: quoted strings (with \" and \\ escapes),
        /// numbers and {...} string lists.
        /// </summary>
        internal static List<object> Parse(string command, out string name)
        {
            int pos = 0;
            name = ReadWord(command, ref pos);
            if (name.Length == 0)
            {
                throw new FormatException("No command name in: " + command);
            }
            List<object> args = new List<object>();
            while (true)
            {
                SkipSpace(command, ref pos);
                if (pos >= command.Length || command[pos] == ';')
                {
                    return args;
                }
                if (command[pos] == '{')
                {
                    List<string> list = new List<string>();
                    ++pos;
                    while (true)
                    {
                        SkipSpace(command, ref pos);
                        if (pos >= command.Length)
                        {
                            throw new FormatException("Unclosed list in: " + command);
                        }
                        if (command[pos] == '}')
                        {
                            ++pos;
                            break;
                        }
                        if (command[pos] == ',')
                        {
                            ++pos;
                            continue;
                        }
                        list.Add(ReadString(command, ref pos));
                    }
                    args.Add(list.ToArray());
                }
                else if (command[pos] == '"')
                {
                    args.Add(ReadString(command, ref pos));
                }
                else
                {
                    string word = ReadWord(command, ref pos);
                    long number;
                    if (long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    {
                        args.Add(number);
                    }
                    else
                    {
                        args.Add(word);
                    }
                }
            }
        }

        static void SkipSpace(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
            {
                ++pos;
            }
        }

        static string ReadWord(string text, ref int pos)
        {
            SkipSpace(text, ref pos);
            int start = pos;
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != ';' && text[pos] != ',' && text[pos] != '}')
            {
                ++pos;
            }
            return text.Substring(start, pos - start);
        }

        static string ReadString(string text, ref int pos)
        {
            if (text[pos] != '"')
            {
                return ReadWord(text, ref pos);
            }
            StringBuilder value = new StringBuilder();
            for (++pos; pos < text.Length && text[pos] != '"'; ++pos)
            {
                if (text[pos] == '\\' && pos + 1 < text.Length)
                {
                    ++pos;
                }
                value.Append(text[pos]);
            }
            ++pos;
            return value.ToString();
        }
    }
}
