// Stand-in for the outside Belravel.Atf framework: the source control contract (ISourceControlService,
// SourceControlStatus, SourceControlEventArgs) as the callers use it from the Applications namespace.
// Written from this project's callers.
using System;
using System.Collections.Generic;

namespace Belravel.Atf.Applications
{
    /// <summary>
    /// The callers come from two versions and spell the states two ways; one enum holds both:
    /// SCS_Unknown = Unknown, SCS_NotControlled = NotControlled = NotUnderSourceControl,
    /// SCS_Accessible = CheckedIn (in the depot, free to check out), SCS_CheckedOut = CheckedOut,
    /// SCS_Added = Added = Addded (the latter as one caller spells it).
    /// </summary>
    public enum SourceControlStatus
    {
        SCS_Unknown,
        SCS_NotControlled,
        SCS_Accessible,
        SCS_CheckedOut,
        SCS_Added,
        SCS_Deleted,
        SCS_LockedByOther,
        Unknown = SCS_Unknown,
        NotControlled = SCS_NotControlled,
        NotUnderSourceControl = SCS_NotControlled,
        CheckedIn = SCS_Accessible,
        CheckedOut = SCS_CheckedOut,
        Added = SCS_Added,
        Addded = SCS_Added,
        Deleted = SCS_Deleted
    }

    public class SourceControlEventArgs : EventArgs
    {
        public SourceControlEventArgs(Uri uri, SourceControlStatus status)
        {
            Uri = uri;
            Status = status;
        }

        public Uri Uri { get; private set; }

        public SourceControlStatus Status { get; private set; }
    }

    public interface ISourceControlService
    {
        SourceControlStatus GetStatus(Uri uri);

        SourceControlStatus[] GetStatus(IEnumerable<Uri> uris);

        bool IsSynched(Uri uri);

        void Add(Uri uri);

        void Delete(Uri uri);

        void CheckOut(Uri uri);

        void CheckIn(IEnumerable<Uri> uris, string description);

        void RefreshStatus(IEnumerable<Uri> uris);

        event EventHandler<SourceControlEventArgs> StatusChanged;
    }
}
