/*
 * Reads the -i/-in and -o/-out command-line options and checks that the input text describes
 * well-formed compression groups. The Key_* constants are the group keys shared with the
 * CompressionData parser, so validation and parsing accept the same names.
 */
using System;

namespace NonAvatarAnimCompPreset
{
    public class GetArgs
    {
        private string m_in = "";
        public string In
        {
            get { return m_in; }
        }

        private string m_out = "";
        public string Out
        {
            get { return m_out; }
        }

        
        public const string Key_Num = "num";
        public const string Key_Enable = "enable";
        public const string Key_Include = "include";
        public const string Key_Comp = "comp";
        public const string Key_Joints = "joints";

        public GetArgs(string[] args)
        {
            // Arguments are read in pairs, so an unknown option still consumes the argument after
            // it, and a trailing option with no value gets "". Options are case-insensitive, and a
            // missing option leaves its property at "".
            for (int i = 0; i < args.Length; i += 2)
            {
                string key = args[i].ToLower();
                string value = (i + 1) >= args.Length ? "" : args[i + 1];
                switch (key)
                {
                    case "-i":
                    case "-in":
                        m_in = value;
                        break;
                    case "-o":
                    case "-out":
                        m_out = value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Check Whether Input is Valid or Not
        /// </summary>
        /// <returns></returns>
        public bool IsValidInput(string input)
        {
            // Lowercasing here lets keys such as "NUM" pass, matching how CompressionData
            // lowercases keys. An empty input counts as valid and later yields a preset with only
            // the default sets.
            input = input.ToLower().Replace(" ", "");
            if (input == "")
                return true;

            string[] groups = input.Split(';');
            foreach (string group in groups)
            {
                if (group == "")
                    continue;

                string[] msgs = group.Split('|');
                // A group needs exactly five parts, and each of the five keys must appear at least
                // once, so every key appears exactly once. A repeated key leaves another key's
                // count at zero, and the group then fails below.
                if (msgs.Length != 5)
                    return false;

                int numCount = 0, enableCount = 0, includeCount = 0, compCount = 0, jointsCount = 0;
                foreach (string msg in msgs)
                {
                    string[] parts = msg.Split('+');
                    if (parts.Length < 2)
                        return false;
                    string key = parts[0];
                    string value = parts[1];
                    switch (key)
                    {
                        case Key_Num:
                            numCount++;
                            // The parse result is discarded, because only whether the conversion
                            // throws matters. "num+abc" fails, and "enable+yes" fails because only
                            // true or false is accepted.
                            try { Convert.ToInt32(value); }
                            catch { return false; }
                            break;
                        case Key_Enable:
                            enableCount++;
                            try { Convert.ToBoolean(value); }
                            catch { return false; }
                            break;
                        case Key_Include:
                            includeCount++;
                            try { Convert.ToBoolean(value); }
                            catch { return false; }
                            break;
                        case Key_Comp:
                            compCount++;
                            try { Convert.ToInt32(value); }
                            catch { return false; }
                            break;
                        // Joint lists are not checked, so "joints+" with an empty list passes.
                        case Key_Joints:
                            jointsCount++;
                            break;
                        default:
                            return false;
                    }
                }
                if (numCount == 0 || enableCount == 0 || includeCount == 0 || compCount == 0 || jointsCount == 0)
                    return false;
            }
            return true;
        }
    }
}
