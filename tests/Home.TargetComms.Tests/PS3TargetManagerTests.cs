/*
 * Tests the static PS3TargetManager against a target list file named by the PS3TMAPI_TARGETS
 * environment variable. The tests cover listing, connecting, an unknown name, console replies that
 * arrive on Update, disconnecting, and the loss of the connected target when the manager restarts
 * without it. Both tests share static manager state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Home.TargetComms;
using Xunit;

namespace Home.TargetComms.Tests
{
    public class PS3TargetManagerTests
    {
        [Fact]
        public void ListsConnectsAndGetsConsoleReplyThroughTtyHandler()
        {
            string targets = Path.GetTempFileName();
            // One target per line: the name first, then the address that is checked as IP.
            File.WriteAllText(targets, "KitA 127.0.0.1 1000 /home /fs\n");
            Environment.SetEnvironmentVariable("PS3TMAPI_TARGETS", targets);

            PS3TargetManager.Initialise();
            PS3TargetManager.BuildTargetList();
            Assert.Contains("KitA", PS3TargetManager.TargetNames);
            // Connecting to a name that is not in the list throws TargetNotFoundException.
            Assert.Throws<TargetNotFoundException>(() => PS3TargetManager.ConnectToTarget("Nope"));

            List<string> connected = new List<string>();
            PS3TargetManager.OnConnected += t => connected.Add(t.Name);
            PS3TargetManager.ConnectToTarget("KitA");
            PS3Target target = PS3TargetManager.ConnectedTarget;
            Assert.Equal(new[] { "KitA" }, connected);
            Assert.Equal(ConnectStatus.Connected, target.TargetConnectStatus);
            Assert.Equal("127.0.0.1", target.IP);

            List<string> replies = new List<string>();
            target.OnGotConsoleResponse += (msg, channel) => replies.Add(channel + ":" + msg);
            // The reply is delivered only on the next Update, formatted here as "USER 6:echo 1 a".
            target.RunConsoleCommand("echo", 1, "a");
            PS3TargetManager.Update();
            Assert.Equal(new[] { "USER 6:echo 1 a" }, replies);

            PS3TargetManager.Disconnect();
            Assert.False(PS3TargetManager.IsConnectedToTarget);
        }

        [Fact]
        public void TargetManagerRestartWithoutConnectedTargetDisconnects()
        {
            string targets = Path.GetTempFileName();
            File.WriteAllText(targets, "KitA 127.0.0.1 1000 /home /fs\nKitB 127.0.0.1 1001 /home /fs\n");
            Environment.SetEnvironmentVariable("PS3TMAPI_TARGETS", targets);
            // Closing comms before Update is the same restart used below, and here it starts from
            // the two-target list.
            PS3TMAPI.CloseTargetComms();
            PS3TargetManager.Update();
            PS3TargetManager.ConnectToTarget("KitB");

            // The target manager restarts and no longer lists KitB.
            File.WriteAllText(targets, "KitA 127.0.0.1 1000 /home /fs\n");
            List<string> disconnected = new List<string>();
            PS3TargetManager.OnDisconnected += t => disconnected.Add(t.Name);
            PS3TMAPI.CloseTargetComms();
            PS3TargetManager.Update();
            // KitB is dropped from the restarted list, so the connected target is disconnected and
            // reported once.
            Assert.Equal(new[] { "KitB" }, disconnected);
            Assert.False(PS3TargetManager.IsConnectedToTarget);
        }
    }
}
