/*
 * One shared ArgParser, reached through Instance, holds the registered descriptors. Callers add
 * descriptors first, then call Run once with the command-line tokens, then read each descriptor's
 * Value and Provided. Run walks the tokens left to right and finds each name by long or short
 * name, ignoring case. It reads the following token as the value where the type needs one, and
 * checks required arguments last. GetUsage gives one line per descriptor, in list order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Home.Core.Args
{
    /// <summary>
    /// Parses a command line against the registered argument descriptors.
    /// </summary>
    public class ArgParser
    {
        private static ArgParser m_instance;
        private List<ArgDescriptor> m_arguments = new List<ArgDescriptor>();

        public static ArgParser Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new ArgParser();
                }
                return m_instance;
            }
        }

        public void AddArgument(ArgDescriptor descriptor)
        {
            // A descriptor with the same long name (compared case-sensitively here) replaces the
            // earlier one and moves to the end of the list, which also moves its usage line.
            m_arguments.RemoveAll(a => a.LongName == descriptor.LongName);
            // Starting from the default lets arguments that are absent from the command line still
            // read a value after Run; adding a descriptor after Run resets it.
            descriptor.Value = descriptor.Default;
            m_arguments.Add(descriptor);
        }

        public ArgDescriptor GetArgument(string name)
        {
            // The first match in list order wins; null when nothing matches.
            return m_arguments.Find(a => a.Matches(name));
        }

        /// <summary>
        /// Sets each argument's Value from the command line; throws ArgParserException on an
        /// unknown argument, a missing or malformed value, or a missing required argument.
        /// </summary>
        public void Run(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string token = args[i];
                // A name needs '-' or '/' plus at least one more character, so "/out" looks up
                // "out", while a bare value or a lone "-" is reported as unknown.
                ArgDescriptor descriptor = (token.Length > 1 && (token[0] == '-' || token[0] == '/')) ? GetArgument(token.Substring(1)) : null;
                if (descriptor == null)
                {
                    throw new ArgParserException(string.Format("Unknown argument: {0}", token));
                }

                descriptor.Provided = true;
                // A bool takes the next token only if it parses: "-v 0" sets false and consumes
                // "0", but "-v file" sets true and leaves "file" to be read as the next name.
                if (descriptor.Type == typeof(bool))
                {
                    bool flag;
                    if (i + 1 < args.Length && TryParseBool(args[i + 1], out flag))
                    {
                        i++;
                        descriptor.Value = flag;
                    }
                    else
                    {
                        descriptor.Value = true;
                    }
                    continue;
                }

                // Other types always consume the next token, even one that starts with '-'.
                if (i + 1 >= args.Length)
                {
                    throw new ArgParserException(string.Format("Argument {0} needs a value", token));
                }
                string text = args[++i];
                try
                {
                    // Enum names match ignoring case. Other types convert with the invariant
                    // culture, so "1.5" reads the same on any machine locale.
                    descriptor.Value = descriptor.Type.IsEnum
                        ? Enum.Parse(descriptor.Type, text, true)
                        : Convert.ChangeType(text, descriptor.Type, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    // Any conversion failure, including overflow such as "300" for a byte, becomes
                    // this exception.
                    throw new ArgParserException(string.Format("Argument {0}: \"{1}\" is not a valid {2}", token, text, descriptor.Type.Name));
                }
            }

            // This check runs after all tokens are read, so the order of arguments on the command
            // line does not matter.
            foreach (ArgDescriptor descriptor in m_arguments)
            {
                if (descriptor.Required && !descriptor.Provided)
                {
                    throw new ArgParserException(string.Format("Missing required argument: -{0} (-{1})", descriptor.LongName, descriptor.ShortName));
                }
            }
        }

        private static bool TryParseBool(string text, out bool value)
        {
            // "1" and "0" are accepted besides what bool.TryParse takes ("true" and "false",
            // ignoring case).
            if (text == "1" || text == "0")
            {
                value = text == "1";
                return true;
            }
            return bool.TryParse(text, out value);
        }

        public IEnumerable<string> GetUsage()
        {
            foreach (ArgDescriptor descriptor in m_arguments)
            {
                // Produces a line such as "  -output (-o) <String> [optional]  text".
                yield return string.Format("  -{0} (-{1}) <{2}>{3}  {4}", descriptor.LongName, descriptor.ShortName,
                    descriptor.Type.Name, descriptor.Required ? "" : " [optional]", descriptor.Description);
            }
        }
    }
}
