/*
 * Writes each log message to the console on its own line.
 */
using Home.Core;
using System;

namespace ConvertLightmaps
{
    class Logger
    {
        public static void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
