using System;
using System.Reflection;


namespace HomeIpc
{
    class DccCommsLibraryResolver
    {
        public static Assembly m_dccCommsAsm = null;                // shared reference to DccComms.dll 

        public static Assembly ResolveHandler(object sender, ResolveEventArgs args)
        {
            // Any version or culture of DccComms maps to the already-read copy; other names get
            // null, so normal resolution fails.
            if (args.Name.StartsWith("DccComms,"))
                return m_dccCommsAsm;                               // use assembly we've read instead
            return null;
        }
    }
}
