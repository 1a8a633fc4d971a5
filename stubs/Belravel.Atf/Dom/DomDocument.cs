// Stand-in for the outside Belravel.Atf framework: Dom.DomDocument, a document extension on a DOM root with a
// URI and a dirty flag. Written from this project's callers.
using System;
using Belravel.Atf.Applications;

namespace Belravel.Atf.Dom
{
    public class DomDocument : DomResource, IDocument
    {
        private bool m_dirty;

        public event EventHandler DirtyChanged;

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public bool Dirty
        {
            get { return m_dirty; }
            set
            {
                if (m_dirty != value)
                {
                    m_dirty = value;
                    OnDirtyChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnDirtyChanged(EventArgs e)
        {
            DirtyChanged?.Invoke(this, e);
        }
    }

    /// <summary>A DOM root seen as a resource with a URI.</summary>
    public class DomResource : DomNodeAdapter, IResource
    {
        private Uri m_uri;

        public event EventHandler<UriChangedEventArgs> UriChanged;

        public virtual string Type
        {
            get { return DomNode.Type.Name; }
        }

        public Uri Uri
        {
            get { return m_uri; }
            set
            {
                if (m_uri != value)
                {
                    Uri old = m_uri;
                    m_uri = value;
                    OnUriChanged(new UriChangedEventArgs(old));
                }
            }
        }

        protected virtual void OnUriChanged(UriChangedEventArgs e)
        {
            UriChanged?.Invoke(this, e);
        }
    }
}
