using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;

using DccComms;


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
    }
}
