/*
 * Adapts a Perforce server to the ISourceControlProvider interface through the P4API library. Each
 * public operation opens its own connection through Connect and returns that result at once if
 * connecting failed. Otherwise it runs one or more p4 commands on the given paths and disconnects
 * in a finally block, so no connection outlives a call. Command output passes through
 * ConvertP4RecordSet, which copies the server's errors, warnings and messages into a
 * SourceControlResult and turns each record into a FileProperties entry. Exceptions thrown while
 * commands run are caught and added to the result's errors instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using P4API;
using Home.SCM;

namespace Home.SCM
{
    /// <summary>
    /// The class has no fields, and every operation creates its own P4Connection, so calls on one
    /// instance share no state.
    /// </summary>
    public class PerforceProvider : ISourceControlProvider 
    {
        #region Constructor

#pragma warning disable 1591 // Disable missing XML comments for public code members
        public PerforceProvider() { }
#pragma warning restore 1591 // Reenable

        #endregion

        /// <summary>
        /// Appends errors and warnings to the lists of the same name, and messages to Information.
        /// It changes and returns the same srcResult instance, so a caller may ignore the return
        /// value, as Submit does.
        /// </summary>
        private SourceControlResult AddMessagesToResult(P4RecordSet recordSet, SourceControlResult srcResult)
        {
            foreach (string s in recordSet.Errors)
            {
                srcResult.Errors.Add(s);
            }

            foreach (string s in recordSet.Warnings)
            {
                srcResult.Warnings.Add(s);
            }

            foreach (string s in recordSet.Messages)
            {
                srcResult.Information.Add(s);
            }

            return srcResult;
        }

        /// <summary>
        /// Copies the fields of one fstat or opened record onto a new FileProperties. A field
        /// missing from the record leaves the matching property at its FileProperties default, and
        /// a null record gives null.
        /// </summary>
        private FileProperties ConvertP4Record(P4Record record)
        {
            if (record == null)
            {
                return null;
            }
            FileProperties fileProp = new FileProperties();

            // Perforce reports the workspace path as clientFile, the newest depot revision as
            // headRev and the revision held locally as haveRev.
            if (record.Fields.ContainsKey("clientFile"))
            {
                fileProp.Name = record.Fields["clientFile"];
            }

            if (record.Fields.ContainsKey("headRev"))
            {
                fileProp.HeadRevision = record.Fields["headRev"];
            }

            if (record.Fields.ContainsKey("haveRev"))
            {
                fileProp.CurrentRevision = record.Fields["haveRev"];
            }

            // An action field means the file is open. Only an edit action marks it as kCheckedOut;
            // other actions leave the status unset.
            if (record.Fields.ContainsKey("action"))
            {
                string val = record.Fields["action"];
                if (val == "edit")
                {
                    fileProp.Status = FileProperties.SourceControlStatus.kCheckedOut;
                }
            }    
            else // Check revision only. 
            {
                // Without an action, the status is derived by comparing revisions. For example,
                // head 5 with have 5 is kCheckedIn, and head 5 with have 3 is kNotLatest. int.Parse
                // throws if a revision field is not numeric.
                if (fileProp.HeadRevision != string.Empty && fileProp.CurrentRevision != string.Empty)
                {
                    int headRev = int.Parse(fileProp.HeadRevision);
                    int currentRev = int.Parse(fileProp.CurrentRevision);
                    if (headRev == currentRev)
                    {
                        fileProp.Status = FileProperties.SourceControlStatus.kCheckedIn;
                    }
                    else
                    {
                        fileProp.Status = FileProperties.SourceControlStatus.kNotLatest;
                    }
                }
            }
            return fileProp;
        }

        /// <summary>
        /// Builds a fresh result with the record set's messages and one entry per record, in record
        /// order. A null record set gives null, not an empty result.
        /// </summary>
        private SourceControlResult ConvertP4RecordSet(P4RecordSet recordSet)
        {
            if (recordSet == null)
            {
                return null;
            }
            SourceControlResult result = new SourceControlResult();
            result = AddMessagesToResult(recordSet, result);
            
            foreach (P4Record record in recordSet.Records)
            {
                FileProperties fileProp = ConvertP4Record(record);
                result.Entries.Add(fileProp);
            }
            return result;
        }

        /// <summary>
        /// Connects with P4Connection's default settings and stores the open connection in
        /// CustomData for the caller to cast back. On failure, the exception message becomes an
        /// error and CustomData is left unset, so callers check Success before using it.
        /// </summary>
        private SourceControlResult Connect()
        {
            P4Connection p4Connection = new P4Connection();
            SourceControlResult result = new SourceControlResult();
            try
            {
                p4Connection.Connect();
                result.CustomData = p4Connection;
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not connect to source control. " + e.Message);
                return result;
            }
            return result;
        }

        #region ISourceControlProvider Entries
        public SourceControlResult Sync(params string[] paths)
        {
            P4Connection p4con = null;
            // If the connection fails, this is the result returned. It also receives the error if
            // Run throws, because result is replaced only after Run and the conversion succeed.
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            { 
                P4RecordSet resultRecord = p4con.Run("sync", paths);

                result = ConvertP4RecordSet(resultRecord);
                // Perforce reports an already current path as a warning ending in "file(s)
                // up-to-date.", and such lines are moved to Information. The index steps back
                // after RemoveAt so the next warning, which shifts into slot i, is still checked.
                // With warnings [A up-to-date, B], A is moved, i goes to -1 and then 0, and B is
                // checked next.
                for (int i = 0; i < result.Warnings.Count; i++ )
                {
                    string s = result.Warnings[i];
                    if (s.EndsWith("file(s) up-to-date."))
                    {
                        result.Warnings.RemoveAt(i);
                        i--;
                        result.Information.Add(s);
                    }
                }
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not sync paths. " + e.Message);
            }
            finally
            {
                // Runs whether the command succeeded or threw. p4con is set here, because a failed
                // connect returns before the try.
                p4con.Disconnect();
            }
            return result;
        }

        /// <summary>
        /// Submits only those opened files that match the given paths. It moves them into a new
        /// pending changelist with the given description and then submits that changelist, so other
        /// opened files stay where they were.
        /// </summary>
        public SourceControlResult Submit(string submitDescription, params string[] paths)
        {
            P4Connection p4con = null; 
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            {
                // Check the default changelist and check if any files are checked out. 
                P4RecordSet opened = p4con.Run("opened");
                // The result starts from the opened listing, so its entries describe every file
                // that p4 opened returned, not only the files being submitted.
                result = ConvertP4RecordSet(opened);
                if (opened.Records.Length > 0)
                {
                    // Convert our wildcard paths to client paths. 
                    List<string> clientPaths = new List<string>();
                    // fstat resolves wildcard or local paths to depot paths. The list therefore
                    // holds depotFile values, the same form the opened records carry, so the two
                    // can be compared.
                    P4RecordSet stats = p4con.Run("fstat", paths);
                    foreach (P4Record record in stats.Records)
                    {
                        clientPaths.Add(record.Fields["depotFile"]);
                    }
                    P4PendingChangelist changelist = p4con.CreatePendingChangelist(submitDescription);
                    foreach (P4Record record in opened.Records)
                    {
                        string depotFile = record.Fields["depotFile"];
                        foreach (string s in clientPaths)
                        {
                            // Depot paths are compared without regard to case. A match reopens
                            // that file's clientFile into the new changelist by its number, and
                            // reopen's messages are appended to the result.
                            if (s.ToLower() == depotFile.ToLower())
                            {
                                opened = p4con.Run("reopen", "-c" , changelist.Number.ToString(), record.Fields["clientFile"]);
                                AddMessagesToResult(opened, result);
                            }
                        }
                    }
                    // Runs even when no opened file matched the paths, in which case nothing was
                    // moved into this changelist.
                    changelist.Submit();
                }
                else
                {
                    result.Information.Add("No files to submit from the default changelist.");
                }
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not submit files. " + e.Message);
            }
            finally
            {
                p4con.Disconnect();
            }
            return result;
        }

        public SourceControlResult CheckOut(params string[] paths)
        {
            return CheckOut(false, paths); // No exclusive mode.
        }

        /// <summary>
        /// Runs p4 edit on the paths and, in exclusive mode, p4 lock on the same paths over the
        /// same connection. The lock's errors and messages are appended to the edit's result, so
        /// one result reports both steps.
        /// </summary>
        public SourceControlResult CheckOut(bool exclusiveMode, params string[] paths)
        {
            P4Connection p4con = null;
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            {
                // In exclusive mode the file is also locked. Done in two operations.
                P4RecordSet resultRecord = p4con.Run("edit", paths);

                result = ConvertP4RecordSet(resultRecord);
                if (exclusiveMode)
                {
                    P4RecordSet lockResult = p4con.Run("lock", paths);
                    result = AddMessagesToResult(lockResult, result);
                }
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not check out files. " + e.Message);
            }
            finally
            {
                p4con.Disconnect();
            }
            return result;
        }

        public SourceControlResult Status(params string[] paths) 
        {
            P4Connection p4con = null;
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            {
                
                // fstat returns one record per file with the headRev, haveRev and action fields
                // that ConvertP4Record turns into a status.
                P4RecordSet resultRecord = p4con.Run("fstat", paths);

                result = ConvertP4RecordSet(resultRecord);
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not get status for paths. " + e.Message);
            }
            finally
            {
                p4con.Disconnect();
            }
            return result;

        }

        /// <summary>
        /// Revert unchanged and changed.
        /// </summary>
        public SourceControlResult Revert(params string[] paths)
        {
            return Revert(false, paths); // By default revert changed files too.
        }

        /// <summary>
        /// Without onlyUnchanged, the paths go to p4 revert as they are, which discards local
        /// changes as well as the open state.
        /// </summary>
        public SourceControlResult Revert(bool onlyUnchanged, params string[] paths)
        {
            P4Connection p4con = null;
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            {
                if (onlyUnchanged)
                {
                    // The -a flag is placed first so that only files whose content has not changed
                    // are reverted. For paths {x, y}, the arguments become {-a, x, y}.
                    string[] p4Args = new string[paths.Length + 1];
                    p4Args[0] = "-a";
                    paths.CopyTo(p4Args, 1);
                    P4RecordSet resultRecord = p4con.Run("revert", p4Args);
                    result = ConvertP4RecordSet(resultRecord);
                }
                else
                {
                    P4RecordSet resultRecord = p4con.Run("revert", paths);
                    result = ConvertP4RecordSet(resultRecord);
                }
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not revert paths. " + e.Message);
            }
            finally
            {
                p4con.Disconnect();
            }
            return result;

        }

        /// <summary>
        /// p4 add only opens the paths for add in a pending changelist, so they reach the depot
        /// when that changelist is submitted.
        /// </summary>
        public SourceControlResult Add(params string[] paths)
        {
            P4Connection p4con = null;
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            {
                // Add the files. 
                P4RecordSet resultRecord = p4con.Run("add", paths);
                result = ConvertP4RecordSet(resultRecord);
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not add paths. " + e.Message);
            }
            finally
            {
                p4con.Disconnect();
            }
            return result;
        }

        /// <summary>
        /// p4 delete opens the files for deletion rather than removing them from the depot at once,
        /// so a later submit completes the removal.
        /// </summary>
        public SourceControlResult Delete(params string[] paths)
        {

            P4Connection p4con = null;
            SourceControlResult result = Connect();

            if (result.Success)
            {
                p4con = (P4Connection)result.CustomData;
            }
            else // Failed!
            {
                return result;
            }

            try
            {
                // Delete the files. 
                P4RecordSet resultRecord = p4con.Run("delete", paths);
                result = ConvertP4RecordSet(resultRecord);
            }
            catch (Exception e)
            {
                result.Errors.Add("Could not delete paths. " + e.Message);
            }
            finally
            {
                p4con.Disconnect();
            }
            return result;

        }
        #endregion
    }
}
