// Stand-in for the outside Belravel.Atf framework: OutDevice, the one output window the
// application writes its lines to. Written from this project's callers.
namespace Belravel.Atf
{
    /// <summary>
    /// Writes lines to the output writer set with Set, or to the console before one is set.
    /// </summary>
    public static class OutDevice
    {
        private static IOutputWriter s_writer;

        public static void Set(IOutputWriter writer)
        {
            s_writer = writer;
        }

        public static void OutLine(OutputMessageType type, string message)
        {
            if (s_writer == null)
            {
                (type == OutputMessageType.Info ? System.Console.Out : System.Console.Error).WriteLine(message);
                return;
            }
            s_writer.Write(type, message + System.Environment.NewLine);
        }
    }
}
