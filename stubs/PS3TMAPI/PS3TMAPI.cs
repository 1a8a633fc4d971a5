// Stand-in for the devkit target manager's managed wrapper (a device and its software, which
// can't be had here). Written from Home.TargetComms' calls. The targets are read from a text
// file on this machine: the file named by the environment variable PS3TMAPI_TARGETS, else
// config/PS3Targets.txt under the first folder above this DLL that has one. Each line is
// "name ip port homeDir fileServeDir"; relative folders are taken from the folder above config/
// (the tools root), or from the folder of the file PS3TMAPI_TARGETS names. Connect and disconnect
// change the target's status; a line sent on the command TTY channel is echoed back on the reply
// channel at the next Kick.
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Keeps the targets in a static list that InitTargetComms fills once and CloseTargetComms drops,
/// so each target number is the index of its line among the kept lines; lines with fewer than three
/// fields or a leading # are skipped. Any call naming an unknown number returns SN_E_BAD_TARGET,
/// and TTY registration, SendTTY and ProcessLoad also need the target to be Connected. ProcessLoad
/// loads nothing and gives process id 1 to any connected target. All targets share one reply queue
/// until Kick hands each reply to the handler on the USER 6 stream; a reply whose target has no
/// such handler is dropped.
/// </summary>
public static class PS3TMAPI
{
    public enum SNRESULT
    {
        SN_S_OK = 0,
        SN_E_NOT_IMPL = -1,
        SN_E_TM_NOT_RUNNING = -2,
        SN_E_BAD_TARGET = -3,
        SN_E_NOT_CONNECTED = -4,
        SN_E_COMMS_ERR = -5,
        SN_E_BAD_PARAM = -6,
        SN_E_TARGET_IN_USE = -7,
    }

    public enum ConnectStatus
    {
        Connected,
        Connecting,
        NotConnected,
        InUse,
        Unavailable
    }

    [Flags]
    public enum TargetInfoFlag : uint
    {
        TargetID = 1, Name = 2, Info = 4, HomeDir = 8, FileServingDir = 16, Boot = 32,
    }

    public enum LoadFlag : ulong
    {
        None = 0,
    }

    public enum TargetEventType
    {
        UnitStatusChange,
    }

    public enum UnitStatus
    {
        Unknown,
        Running,
        Stopped,
    }

    public struct UnitStatusChangeEvent
    {
        public UnitStatus Status;
    }

    public struct TargetEventData
    {
        public UnitStatusChangeEvent UnitStatusChangeData;
    }

    public struct TargetEvent
    {
        public TargetEventType Type;
        public TargetEventData EventData;
    }

    public struct TargetInfo
    {
        public TargetInfoFlag Flags;
        public int Target;
        public string Name;
        public string Type;
        public string Info;
        public string HomeDir;
        public string FSDir;
    }

    public struct TCPIPConnectProperties
    {
        public string IPAddress;
        public uint Port;
    }

    public struct TTYStream
    {
        public uint Index;
        public string Name;
    }

    public delegate int EnumerateTargetsCallback(int target);
    public delegate void TTYCallback(int target, uint streamId, SNRESULT res, string message, object userData);
    public delegate void TargetEventCallback(int target, SNRESULT res, TargetEvent[] targetEventList, object userData);

    private class Target
    {
        public TargetInfo Info;
        public TCPIPConnectProperties Connection;
        public ConnectStatus Status = ConnectStatus.NotConnected;
        public Dictionary<uint, TTYCallback> TtyHandlers = new Dictionary<uint, TTYCallback>();
        public TargetEventCallback EventHandler;
    }

    private static readonly string[] s_streams = { "USER 1", "USER 2", "USER 3", "USER 4", "USER 5", "USER 6", "USER 7", "USER 8", "USER 9" };
    private static List<Target> s_targets;
    private static string s_root;
    private static readonly Queue<KeyValuePair<Target, string>> s_pendingReplies = new Queue<KeyValuePair<Target, string>>();

    public static bool SUCCEEDED(SNRESULT res) { return res >= 0; }
    public static bool FAILED(SNRESULT res) { return res < 0; }

    public static SNRESULT InitTargetComms()
    {
        if (s_targets == null)
        {
            s_targets = new List<Target>();
            string file = FindTargetsFile();
            if (file != null)
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length < 3 || fields[0].StartsWith("#"))
                    {
                        continue;
                    }
                    Target target = new Target();
                    target.Info.Target = s_targets.Count;
                    target.Info.Name = fields[0];
                    target.Info.Type = "PS3_DEH_TOOL";
                    target.Info.Info = line;
                    target.Info.HomeDir = fields.Length > 3 ? Path.Combine(s_root, fields[3]) : "";
                    target.Info.FSDir = fields.Length > 4 ? Path.Combine(s_root, fields[4]) : "";
                    target.Connection.IPAddress = fields[1];
                    target.Connection.Port = uint.Parse(fields[2]);
                    s_targets.Add(target);
                }
            }
        }
        return SNRESULT.SN_S_OK;
    }

    private static string FindTargetsFile()
    {
        string named = Environment.GetEnvironmentVariable("PS3TMAPI_TARGETS");
        if (!string.IsNullOrEmpty(named))
        {
            s_root = Path.GetDirectoryName(Path.GetFullPath(named));
            return File.Exists(named) ? named : null;
        }
        for (DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(PS3TMAPI).Assembly.Location)); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "config", "PS3Targets.txt");
            if (File.Exists(candidate))
            {
                s_root = dir.FullName;
                return candidate;
            }
        }
        return null;
    }

    public static SNRESULT CloseTargetComms()
    {
        s_targets = null;
        s_pendingReplies.Clear();
        return SNRESULT.SN_S_OK;
    }

    private static Target Get(int target)
    {
        return (s_targets != null && target >= 0 && target < s_targets.Count) ? s_targets[target] : null;
    }

    public static SNRESULT EnumerateTargets(EnumerateTargetsCallback callback)
    {
        if (s_targets == null)
        {
            return SNRESULT.SN_E_TM_NOT_RUNNING;
        }
        foreach (Target target in s_targets.ToArray())
        {
            if (callback(target.Info.Target) != 0)
            {
                break;
            }
        }
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT GetTargetInfo(ref TargetInfo info)
    {
        Target target = Get(info.Target);
        if (target == null)
        {
            return SNRESULT.SN_E_BAD_TARGET;
        }
        TargetInfoFlag flags = info.Flags;
        info = target.Info;
        info.Flags = flags;
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT GetConnectionInfo(int target, out TCPIPConnectProperties properties)
    {
        Target t = Get(target);
        properties = t == null ? new TCPIPConnectProperties() : t.Connection;
        return t == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_S_OK;
    }

    public static SNRESULT GetDefaultTarget(out int target)
    {
        target = 0;
        return Get(0) == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_S_OK;
    }

    public static SNRESULT GetTMVersion(out string version)
    {
        version = s_targets == null ? null : "stand-in";
        return s_targets == null ? SNRESULT.SN_E_TM_NOT_RUNNING : SNRESULT.SN_S_OK;
    }

    public static SNRESULT Connect(int target, string application)
    {
        Target t = Get(target);
        if (t == null)
        {
            return SNRESULT.SN_E_BAD_TARGET;
        }
        t.Status = ConnectStatus.Connected;
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT Disconnect(int target)
    {
        Target t = Get(target);
        if (t == null)
        {
            return SNRESULT.SN_E_BAD_TARGET;
        }
        t.Status = ConnectStatus.NotConnected;
        t.TtyHandlers.Clear();
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT GetConnectStatus(int target, out ConnectStatus status, out string usage)
    {
        Target t = Get(target);
        status = t == null ? ConnectStatus.Unavailable : t.Status;
        usage = string.Empty;
        return t == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_S_OK;
    }

    public static SNRESULT RegisterTargetEventHandler(int target, TargetEventCallback callback, ref object userData)
    {
        Target t = Get(target);
        if (t == null)
        {
            return SNRESULT.SN_E_BAD_TARGET;
        }
        t.EventHandler = callback;
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT CancelTargetEvents(int target)
    {
        Target t = Get(target);
        if (t != null)
        {
            t.EventHandler = null;
        }
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT ListTTYStreams(int target, out TTYStream[] streams)
    {
        streams = new TTYStream[s_streams.Length];
        for (int i = 0; i < s_streams.Length; i++)
        {
            streams[i].Index = (uint)i;
            streams[i].Name = s_streams[i];
        }
        return Get(target) == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_S_OK;
    }

    public static SNRESULT RegisterTTYEventHandler(int target, uint streamIndex, TTYCallback callback, ref object userData)
    {
        Target t = Get(target);
        if (t == null || t.Status != ConnectStatus.Connected)
        {
            return t == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_E_NOT_CONNECTED;
        }
        t.TtyHandlers[streamIndex] = callback;
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT CancelTTYEvents(int target, uint streamIndex)
    {
        Target t = Get(target);
        if (t != null)
        {
            t.TtyHandlers.Remove(streamIndex);
        }
        return SNRESULT.SN_S_OK;
    }

    /// <summary>
    /// Queues the text as the console's reply: it comes back on "USER 6" at the next Kick.
    /// </summary>
    public static SNRESULT SendTTY(int target, uint streamIndex, string text)
    {
        Target t = Get(target);
        if (t == null || t.Status != ConnectStatus.Connected)
        {
            return t == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_E_NOT_CONNECTED;
        }
        s_pendingReplies.Enqueue(new KeyValuePair<Target, string>(t, text));
        return SNRESULT.SN_S_OK;
    }

    public static SNRESULT ProcessLoad(int target, uint priority, string fileName, string[] argv, string[] envv,
        out uint processId, out ulong threadId, LoadFlag flags)
    {
        Target t = Get(target);
        processId = 0;
        threadId = 0;
        if (t == null || t.Status != ConnectStatus.Connected)
        {
            return t == null ? SNRESULT.SN_E_BAD_TARGET : SNRESULT.SN_E_NOT_CONNECTED;
        }
        processId = 1;
        return SNRESULT.SN_S_OK;
    }

    /// <summary>
    /// Delivers the pending TTY replies to the registered handlers.
    /// </summary>
    public static SNRESULT Kick()
    {
        uint replyStream = (uint)Array.IndexOf(s_streams, "USER 6");
        while (s_pendingReplies.Count > 0)
        {
            KeyValuePair<Target, string> reply = s_pendingReplies.Dequeue();
            TTYCallback handler;
            if (reply.Key.TtyHandlers.TryGetValue(replyStream, out handler))
            {
                handler(reply.Key.Info.Target, replyStream, SNRESULT.SN_S_OK, reply.Value, null);
            }
        }
        return SNRESULT.SN_S_OK;
    }
}
