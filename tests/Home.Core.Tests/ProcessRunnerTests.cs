/*
 * Runs real child processes through ProcessRunner. One test checks that every stdout and stderr
 * line reaches the event handlers before Run returns the exit code. The other checks that a
 * program that cannot start raises Win32Exception to the caller.
 */
using System.Collections.Generic;
using System.Threading;
using Home.Core.Process;
using Xunit;

namespace Home.Core.Tests
{
    public class ProcessRunnerTests
    {
        [Fact]
        public void ReportsEveryLineTheChildWritesBeforeItExits()
        {
            List<string> lines = new List<string>();
            ProcessRunner runner = new ProcessRunner("/bin/sh", "-c \"seq 1 200; echo failed >&2\"");
            // A listener slower than the child, so lines are still unread when it exits.
            runner.OnStandardOutMsgReceived += msg => { Thread.Sleep(5); lock (lines) lines.Add(msg); };
            runner.OnStandardErrMsgReceived += msg => { lock (lines) lines.Add(msg); };
            Assert.Equal(0, runner.Run());
            // 200 lines from seq plus the one stderr line.
            Assert.Equal(201, lines.Count);
            Assert.Contains("failed", lines);
        }

        [Fact]
        public void AProgramThatCannotStartThrowsToTheCaller()
        {
            ProcessRunner runner = new ProcessRunner("/nonexistent/program", "");
            Assert.Throws<System.ComponentModel.Win32Exception>(() => runner.Run());
        }
    }
}
