using System;
using System.Globalization;
using System.Text;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;

using DccComms;
using DccHost;


// Implementation of DCC API: IDccComms

namespace HomeIpc
{
    /// <summary>
    /// MarshalByRefObject makes remote callers get a proxy to this instance instead of a serialized
    /// copy.
    /// </summary>
    class MayaDccComms : MarshalByRefObject, IDccComms
    {
        public MayaDccComms()
        {
        }

        /// <summary>
        /// Hands the call to the DCC's command interpreter as one command line and returns its
        /// result.
        /// </summary>
        public object Call(string func, object[] args)
        {
            return CommandEngine.Execute(FormatCommand(func, args));
        }

        /// <summary>
        /// Queues the command for when the DCC is idle, so the caller does not wait for it.
        /// </summary>
        public void CallAsync(string func, object[] args)
        {
            CommandEngine.ExecuteOnIdle(FormatCommand(func, args));
        }

        // e.g. HomeSelect {"|grp|a", "|grp|b"} 5;
        static string FormatCommand(string func, object[] args)
        {
            StringBuilder command = new StringBuilder(func);
            foreach (object arg in args)
            {
                command.Append(' ').Append(FormatArg(arg));
            }
            return command.Append(';').ToString();
        }

        static string FormatArg(object arg)
        {
            string[] list = arg as string[];
            if (list != null)
                return "{" + string.Join(", ", Array.ConvertAll(list, item => FormatArg(item))) + "}";
            if (arg is string)
                return "\"" + ((string)arg).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            return Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }
}
