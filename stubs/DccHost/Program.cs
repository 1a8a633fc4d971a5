// Stands in for the 3D modelling tool (the DCC) on whose side the HomeIpc plug-in runs: it loads
// HomeIpc.dll and calls its Managed_* entry points as the DCC's native plug-in does, then serves
// the commands the tools send from a scene file until "quit" is typed.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace DccHost
{
    public static class Program
    {
        /// <summary>
        /// DccHost sceneFile [id]; the id names the IPC service (ipc://HomeDcc&lt;id&gt;/Comms).
        /// </summary>
        static unsafe int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: DccHost <scene file> [id]");
                return 1;
            }
            string id = args.Length > 1 ? args[1] : "Maya1";
            CommandEngine.Init(Path.GetFullPath(args[0]), id);

            string binDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Type module = Assembly.LoadFrom(Path.Combine(binDir, "HomeIpc.dll")).GetType("Module1");

            // the native plug-in hands the library path as a wide string and the id as a narrow one
            IntPtr path = Marshal.StringToHGlobalUni(Path.Combine(binDir, "DccComms.dll"));
            IntPtr ansiId = Marshal.StringToHGlobalAnsi(id);
            ((PathEntry)Entry(module, "Managed_SetupCommsLoadPath", typeof(PathEntry)))((char*)path);
            ((IdEntry)Entry(module, "Managed_RegisterMayaDccComms", typeof(IdEntry)))((sbyte*)ansiId);
            Console.WriteLine("DCC stand-in serving ipc://HomeDcc{0}/Comms for {1}", id, args[0]);

            // lines typed at the host run through the same interpreter, as in the DCC's script editor
            Thread input = new Thread(ReadInput);
            input.IsBackground = true;
            input.Start();

            CommandEngine.RunIdleQueue();

            ((Action)Entry(module, "Managed_OnExit", typeof(Action)))();
            Marshal.FreeHGlobal(path);
            Marshal.FreeHGlobal(ansiId);
            return 0;
        }

        unsafe delegate void PathEntry(char* path);
        unsafe delegate void IdEntry(sbyte* id);

        // the entry points are bound once, as the native plug-in binds its function pointers
        static Delegate Entry(Type module, string name, Type signature)
        {
            return Delegate.CreateDelegate(signature, module.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    CommandEngine.Quit();
                    return;
                }
                if (line.Trim().Length > 0)
                {
                    CommandEngine.ExecuteOnIdle(line);
                }
            }
        }
    }
}
