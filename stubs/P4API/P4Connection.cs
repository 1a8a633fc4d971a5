// Stand-in for the Perforce client API (P4API): a client connection that runs commands. No server
// can be had, so every command works on the local files themselves: a file on disk is a file in
// the depot at its head revision, an opened file is writable and a file not opened is read-only.
// The files opened on this client, revisions and submitted deletes are kept for the life of the
// process. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;

namespace P4API
{
    /// <summary>
    /// Stands in for a connection to a Perforce server, but no server is ever contacted. Every
    /// command works on local files, which count as depot files at their head revision. Opened
    /// files, revisions and submitted deletes live in static fields, so all connections in one
    /// process share them, and they are lost when the process ends.
    /// </summary>
    public class P4Connection
    {
        /// <summary>
        /// A file opened on this client: its action, changelist (0 is the default changelist)
        /// and a copy of its content when opened, for revert.
        /// </summary>
        private class OpenedFile
        {
            public string Action;
            public int Change;
            public string Backup;
        }

        private static readonly object s_lock = new object();
        private static Dictionary<string, OpenedFile> s_opened = new Dictionary<string, OpenedFile>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, int> s_revisions = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> s_deleted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static int s_nextChange = 1;

        private bool m_connected;

        public void Connect()
        {
            // Contacts no server, unlike the real Connect, which opens a session with the Perforce
            // server.
            m_connected = true;
        }

        public void Disconnect()
        {
            m_connected = false;
        }

        public P4PendingChangelist CreatePendingChangelist(string description)
        {
            lock (s_lock)
            {
                // The number comes from a counter kept in this process, not from the server, so it
                // starts at 1 in each run.
                return new P4PendingChangelist(s_nextChange++, description, this);
            }
        }

        /// <summary>
        /// Runs one client command. Flags come before the file arguments.
        /// </summary>
        public P4RecordSet Run(string command, params string[] args)
        {
            P4RecordSet result = new P4RecordSet();
            List<string> flags = new List<string>();
            List<string> files = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("-") && files.Count == 0)
                {
                    flags.Add(args[i]);
                    // -c and -d carry a value.
                    if ((args[i] == "-c" || args[i] == "-d") && i + 1 < args.Length)
                    {
                        flags.Add(args[++i]);
                    }
                }
                else
                {
                    files.Add(args[i]);
                }
            }

            lock (s_lock)
            {
                // Only these commands are handled; any other comes back as an "Unknown command"
                // error instead of being sent to a server.
                switch (command)
                {
                    case "files": RunFiles(files, result); break;
                    case "fstat": RunFstat(files, result); break;
                    case "sync": RunSync(files, result); break;
                    case "edit": RunOpen("edit", files, result); break;
                    case "add": RunOpen("add", files, result); break;
                    case "delete": RunOpen("delete", files, result); break;
                    case "lock": RunLock(files, result); break;
                    case "revert": RunRevert(flags.Contains("-a"), files, result); break;
                    case "opened": RunOpened(files, result); break;
                    case "reopen": RunReopen(FlagValue(flags, "-c"), files, result); break;
                    case "integ":
                    case "integrate": RunInteg(files, result); break;
                    case "submit": RunSubmit(FlagValue(flags, "-c"), result); break;
                    default:
                        result.AddError(String.Format("Unknown command '{0}'.", command));
                        break;
                }
            }
            return result;
        }

        private static string FlagValue(List<string> flags, string flag)
        {
            int index = flags.IndexOf(flag);
            return (index >= 0 && index + 1 < flags.Count) ? flags[index + 1] : null;
        }

        /// <summary>
        /// The depot name of a local file, e.g. "C:\Art\a.png" gives "//local/C/Art/a.png".
        /// </summary>
        private static string DepotPath(string localPath)
        {
            // The depot path is built from the local path itself, not from a client view mapping,
            // so every file shows under //local.
            return "//local/" + localPath.Replace(":", "").Replace('\\', '/').TrimStart('/');
        }

        private static int Revision(string path)
        {
            int rev;
            // A file never submitted in this process reports revision 1, where a real server
            // reports the file's actual head revision.
            return s_revisions.TryGetValue(path, out rev) ? rev : 1;
        }

        /// <summary>
        /// The local files a file argument names: a file, a "dir/..." tree or a "dir/*.ext"
        /// wildcard, plus opened files it names whose local file is gone.
        /// </summary>
        private static List<string> Expand(string spec)
        {
            List<string> found = new List<string>();
            string path = spec.Replace('\\', Path.DirectorySeparatorChar);
            if (path.EndsWith("..."))
            {
                string dir = Path.GetFullPath(path.Substring(0, path.Length - 3).TrimEnd(Path.DirectorySeparatorChar, '/') + Path.DirectorySeparatorChar);
                if (Directory.Exists(dir))
                {
                    found.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                }
                foreach (string opened in s_opened.Keys)
                {
                    if (opened.StartsWith(dir, StringComparison.OrdinalIgnoreCase) && !found.Contains(opened))
                    {
                        found.Add(opened);
                    }
                }
            }
            else if (path.Contains("*"))
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(path.Replace("*", "_")));
                if (Directory.Exists(dir))
                {
                    found.AddRange(Directory.GetFiles(dir, Path.GetFileName(path)));
                }
            }
            else
            {
                string full = Path.GetFullPath(path);
                if (File.Exists(full) || s_opened.ContainsKey(full) || s_deleted.Contains(full))
                {
                    found.Add(full);
                }
            }
            return found;
        }

        private static P4Record FileRecord(string path)
        {
            P4Record record = new P4Record();
            record.Fields["depotFile"] = DepotPath(path);
            record.Fields["clientFile"] = path;
            return record;
        }

        private void RunFiles(List<string> specs, P4RecordSet result)
        {
            foreach (string spec in specs)
            {
                List<string> found = Expand(spec);
                if (found.Count == 0)
                {
                    result.AddError(spec + " - no such file(s).");
                }
                foreach (string path in found)
                {
                    P4Record record = FileRecord(path);
                    record.Fields["rev"] = Revision(path).ToString();
                    record.Fields["action"] = s_deleted.Contains(path) ? "delete" : (Revision(path) == 1 ? "add" : "edit");
                    result.AddRecord(record);
                }
            }
        }

        private void RunFstat(List<string> specs, P4RecordSet result)
        {
            foreach (string spec in specs)
            {
                List<string> found = Expand(spec);
                if (found.Count == 0)
                {
                    result.AddError(spec + " - no such file(s).");
                }
                foreach (string path in found)
                {
                    P4Record record = FileRecord(path);
                    record.Fields["headRev"] = Revision(path).ToString();
                    if (s_deleted.Contains(path))
                    {
                        record.Fields["headAction"] = "delete";
                    }
                    else
                    {
                        // Nothing can be newer than the local file, so have is always head.
                        record.Fields["haveRev"] = Revision(path).ToString();
                    }
                    OpenedFile opened;
                    if (s_opened.TryGetValue(path, out opened))
                    {
                        record.Fields["action"] = opened.Action;
                        record.Fields["change"] = opened.Change == 0 ? "default" : opened.Change.ToString();
                    }
                    result.AddRecord(record);
                }
            }
        }

        private void RunSync(List<string> specs, P4RecordSet result)
        {
            foreach (string spec in specs)
            {
                // Nothing is ever fetched, unlike a real sync; a spec that matches files only gets
                // an up-to-date warning.
                if (Expand(spec).Count == 0)
                {
                    result.AddError(spec + " - no such file(s).");
                }
                else
                {
                    // There is no server to fetch from: what is on disk is the latest.
                    result.AddWarning(spec + " - file(s) up-to-date.");
                }
            }
        }

        /// <summary>
        /// edit, add and delete: the file is opened and made writable; delete also removes the
        /// local file. A copy is kept so revert can put it back.
        /// </summary>
        private void RunOpen(string action, List<string> specs, P4RecordSet result)
        {
            foreach (string spec in specs)
            {
                List<string> found = Expand(spec).FindAll(p => File.Exists(p));
                if (found.Count == 0)
                {
                    result.AddError(spec + " - file(s) not on client.");
                }
                foreach (string path in found)
                {
                    OpenedFile opened;
                    if (s_opened.TryGetValue(path, out opened))
                    {
                        result.AddWarning(String.Format("{0}#{1} - currently opened for {2}", DepotPath(path), Revision(path), opened.Action));
                        continue;
                    }

                    opened = new OpenedFile();
                    opened.Action = action;
                    if (action != "add")
                    {
                        opened.Backup = Path.Combine(Path.Combine(Path.GetTempPath(), "P4API"), Guid.NewGuid().ToString("N"));
                        Directory.CreateDirectory(Path.GetDirectoryName(opened.Backup));
                        File.Copy(path, opened.Backup, true);
                    }
                    File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
                    if (action == "delete")
                    {
                        File.Delete(path);
                    }
                    s_opened[path] = opened;

                    P4Record record = FileRecord(path);
                    record.Fields["workRev"] = Revision(path).ToString();
                    record.Fields["action"] = action;
                    result.AddRecord(record);
                    result.AddMessage(String.Format("{0}#{1} - opened for {2}", DepotPath(path), Revision(path), action));
                }
            }
        }

        private void RunLock(List<string> specs, P4RecordSet result)
        {
            foreach (string spec in specs)
            {
                List<string> found = Expand(spec).FindAll(p => s_opened.ContainsKey(p));
                if (found.Count == 0)
                {
                    result.AddError(spec + " - file(s) not opened on this client.");
                }
                foreach (string path in found)
                {
                    // No lock is taken; only a message is written, while the real command locks
                    // the opened file on the server.
                    result.AddMessage(DepotPath(path) + " - locking");
                }
            }
        }

        /// <summary>
        /// Puts back the content and read-only bit an opened file had. With onlyUnchanged, only
        /// files whose content is still the same are reverted.
        /// </summary>
        private void RunRevert(bool onlyUnchanged, List<string> specs, P4RecordSet result)
        {
            foreach (string spec in specs)
            {
                List<string> found = Expand(spec).FindAll(p => s_opened.ContainsKey(p));
                if (found.Count == 0)
                {
                    result.AddError(spec + " - file(s) not opened on this client.");
                }
                foreach (string path in found)
                {
                    OpenedFile opened = s_opened[path];
                    if (onlyUnchanged && (opened.Action != "edit" || !SameContent(path, opened.Backup)))
                    {
                        continue;
                    }

                    if (opened.Action == "branch")
                    {
                        File.Delete(path);
                    }
                    else if (opened.Backup != null)
                    {
                        if (File.Exists(path))
                        {
                            File.SetAttributes(path, FileAttributes.Normal);
                        }
                        File.Copy(opened.Backup, path, true);
                        File.SetAttributes(path, FileAttributes.ReadOnly);
                        File.Delete(opened.Backup);
                    }
                    s_opened.Remove(path);
                    result.AddMessage(String.Format("{0}#{1} - was {2}, reverted", DepotPath(path), Revision(path), opened.Action));
                }
            }
        }

        private static bool SameContent(string path, string backup)
        {
            if (!File.Exists(path) || backup == null)
            {
                return false;
            }
            byte[] a = File.ReadAllBytes(path);
            byte[] b = File.ReadAllBytes(backup);
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        private void RunOpened(List<string> specs, P4RecordSet result)
        {
            List<string> paths = new List<string>();
            if (specs.Count == 0)
            {
                paths.AddRange(s_opened.Keys);
            }
            foreach (string spec in specs)
            {
                paths.AddRange(Expand(spec).FindAll(p => s_opened.ContainsKey(p)));
            }
            if (paths.Count == 0)
            {
                result.AddWarning("File(s) not opened on this client.");
            }
            foreach (string path in paths)
            {
                OpenedFile opened = s_opened[path];
                P4Record record = FileRecord(path);
                record.Fields["rev"] = Revision(path).ToString();
                record.Fields["action"] = opened.Action;
                record.Fields["change"] = opened.Change == 0 ? "default" : opened.Change.ToString();
                result.AddRecord(record);
            }
        }

        private void RunReopen(string change, List<string> specs, P4RecordSet result)
        {
            int number;
            if (change == null || !(change == "default" || Int32.TryParse(change, out number)))
            {
                result.AddError("Usage: reopen -c changelist# file...");
                return;
            }
            number = change == "default" ? 0 : Int32.Parse(change);
            foreach (string spec in specs)
            {
                List<string> found = Expand(spec).FindAll(p => s_opened.ContainsKey(p));
                if (found.Count == 0)
                {
                    result.AddError(spec + " - file(s) not opened on this client.");
                }
                foreach (string path in found)
                {
                    s_opened[path].Change = number;
                    result.AddMessage(String.Format("{0}#{1} - reopened; change {2}", DepotPath(path), Revision(path), change));
                }
            }
        }

        /// <summary>
        /// Copies the source file to the target and opens the target for branch (integrate when
        /// the target is already there).
        /// </summary>
        private void RunInteg(List<string> specs, P4RecordSet result)
        {
            if (specs.Count != 2)
            {
                result.AddError("Usage: integrate fromFile toFile");
                return;
            }
            string source = Path.GetFullPath(specs[0].Replace('\\', Path.DirectorySeparatorChar));
            string target = Path.GetFullPath(specs[1].Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(source))
            {
                result.AddError(specs[0] + " - no such file(s).");
                return;
            }

            OpenedFile opened = new OpenedFile();
            opened.Action = File.Exists(target) ? "integrate" : "branch";
            if (File.Exists(target))
            {
                opened.Backup = Path.Combine(Path.Combine(Path.GetTempPath(), "P4API"), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.GetDirectoryName(opened.Backup));
                File.Copy(target, opened.Backup, true);
                File.SetAttributes(target, FileAttributes.Normal);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // When the target exists, the source is copied over it at once, whereas a real
            // integrate leaves the target's content unchanged until resolve.
            File.Copy(source, target, true);
            s_opened[target] = opened;
            result.AddMessage(String.Format("{0}#1 - {1} from {2}#{3}", DepotPath(target), opened.Action, DepotPath(source), Revision(source)));
        }

        /// <summary>
        /// Submits the files opened in a changelist (the default one when none is named): they
        /// become read-only at a new head revision, and deleted files stay deleted.
        /// </summary>
        private void RunSubmit(string change, P4RecordSet result)
        {
            int number = 0;
            if (change != null && change != "default" && !Int32.TryParse(change, out number))
            {
                result.AddError("Usage: submit [-c changelist#] [-d description]");
                return;
            }

            List<string> paths = new List<string>();
            foreach (KeyValuePair<string, OpenedFile> pair in s_opened)
            {
                if (pair.Value.Change == number)
                {
                    paths.Add(pair.Key);
                }
            }
            if (paths.Count == 0)
            {
                result.AddError("No files to submit.");
                return;
            }

            if (number == 0)
            {
                number = s_nextChange++;
            }
            foreach (string path in paths)
            {
                OpenedFile opened = s_opened[path];
                int rev = (opened.Action == "add" || opened.Action == "branch") ? 1 : Revision(path) + 1;
                s_revisions[path] = rev;
                if (opened.Action == "delete")
                {
                    s_deleted.Add(path);
                }
                else
                {
                    s_deleted.Remove(path);
                    // Nothing is uploaded; submitting only changes the in-memory revision and
                    // deleted set and the file's read-only bit.
                    File.SetAttributes(path, FileAttributes.ReadOnly);
                }
                if (opened.Backup != null)
                {
                    File.Delete(opened.Backup);
                }
                s_opened.Remove(path);
                result.AddMessage(String.Format("{0} {1}#{2}", opened.Action, DepotPath(path), rev));
            }
            result.AddMessage(String.Format("Change {0} submitted.", number));
        }
    }
}
