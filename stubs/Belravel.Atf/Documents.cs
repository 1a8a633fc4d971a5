// Stand-in for the outside Belravel.Atf framework: resources and documents (IResource, IDocument,
// UriChangedEventArgs) and the validation context interface. Written from this project's callers.
using System;
using Belravel.Atf.Applications;

namespace Belravel.Atf
{
    public interface IResource
    {
        string Type { get; }

        Uri Uri { get; set; }

        event EventHandler<UriChangedEventArgs> UriChanged;
    }

    public interface IDocument : IResource
    {
        bool IsReadOnly { get; }

        bool Dirty { get; set; }

        event EventHandler DirtyChanged;
    }


    /// <summary>A context in which a batch of changes is made, validated when it ends.</summary>
    public interface IValidationContext
    {
        event EventHandler Beginning;
        event EventHandler Cancelled;
        event EventHandler Ending;
        event EventHandler Ended;
    }
}

namespace Belravel.Atf.Applications
{
    public class UriChangedEventArgs : EventArgs
    {
        public readonly Uri OldUri;

        public UriChangedEventArgs(Uri oldUri)
        {
            OldUri = oldUri;
        }
    }
}
