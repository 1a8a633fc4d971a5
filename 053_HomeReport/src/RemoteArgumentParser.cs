using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace HomeReport
{
    /// <summary>
    /// Served at ipc://HomeReport/ArgParse by the running viewer; a later start hands its
    /// arguments over through it.
    /// </summary>
    public class RemoteArgumentParser : MarshalByRefObject
    {
        public void DoParseArgs(string[] args)
        {
            HomeReportForm.OnNewArgs(args);
        }

        public bool IsServing()
        {
            return true;
        }

        /// <summary>
        /// True when a viewer answers on the port. A named mutex spans processes only on
        /// Windows, so elsewhere this is how a later start finds the running one.
        /// </summary>
        public static bool IsRunning()
        {
            try
            {
                ChannelServices.RegisterChannel(new IpcClientChannel("HomeReportProbe", new BinaryClientFormatterSinkProvider()), false);
                RemoteArgumentParser rap = (RemoteArgumentParser)Activator.GetObject(
                    typeof(RemoteArgumentParser), "ipc://HomeReport/ArgParse");
                return rap.IsServing();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
