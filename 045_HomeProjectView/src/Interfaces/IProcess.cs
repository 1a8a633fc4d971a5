/*
 * Abstracts starting external processes by file name, by file plus argument string, or by a full
 * ProcessStartInfo.
 */
using System;
using System.Diagnostics;

namespace Home.Project.View.Interfaces
{
    public interface IProcess
    {
        void Start(String process, String argument);
        void Start(ProcessStartInfo info);
        void Start(String fileName);
    }
}
