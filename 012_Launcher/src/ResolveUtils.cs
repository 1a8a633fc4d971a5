using System.Collections.Generic;

namespace Launcher
{
    public class ResolveUtils
    {
        /// <summary>
        /// Utility function to make a resolved copy of a dictionary, e.g. resolving macros in the values
        /// </summary>
        /// <see cref="http://stackoverflow.com/questions/1130689/how-to-create-copy-of-dictionaryint-foo-in-c-sharp"/>
        static public Dictionary<string, string> GetResolvedDictCopy(Dictionary<string, string> dictOrig,
            Dictionary<string, string> macros)
        {
            // The copy keeps the original keys, and only the values are resolved.
            Dictionary<string, string> dictNew = new Dictionary<string, string>(dictOrig);
            foreach (string key in dictOrig.Keys)
            {
                dictNew[key] = ResolveString(dictNew[key], macros);
            }
            return dictNew;
        }

        // Resolve 99.9% of the the strings, might require multiple passes if have global envvar "a"="$(b)", and a second (not very recommend global) envvar "b"="Macros!"  :(
        static public string ResolveString(string str, Dictionary<string, string> macros)
        {
            string prev = str;
            int iter = 0;
            while (true)
            {
                string res = ResolveStringOnce(prev, macros);
                if (string.Equals(prev, res))
                {
                    return res;
                }

                // The cap stops self-referencing macros such as "$(a)" -> "x$(a)" from looping
                // forever; their output is returned unfinished.
                if (iter++ > 1000)
                {
                    return res;
                }
                prev = res;
            }
        }

        /// <summary>
        /// Replacements follow dictionary order and apply to the text already replaced earlier in
        /// the same pass.
        /// </summary>
        private static string ResolveStringOnce(string str, Dictionary<string, string> macros)
        {
            foreach (string key in macros.Keys)
            {
                str = str.Replace(key, macros[key]);
            }
            return str;
        }
    }

}
