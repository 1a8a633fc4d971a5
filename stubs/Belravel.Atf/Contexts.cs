// Stand-in for the outside Belravel.Atf framework: the editing context contracts (selection, observation,
// visibility, viewing, layout). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Belravel.Atf
{
    public interface ISelectionContext
    {
        IEnumerable<object> Selection { get; set; }

        int SelectionCount { get; }

        object LastSelected { get; }

        T GetLastSelected<T>() where T : class;

        IEnumerable<T> GetSelection<T>() where T : class;

        bool SelectionContains(object item);

        event EventHandler SelectionChanging;
        event EventHandler SelectionChanged;
    }

    public interface IObservableContext
    {
        event EventHandler<ItemInsertedEventArgs<object>> ItemInserted;
        event EventHandler<ItemRemovedEventArgs<object>> ItemRemoved;
        event EventHandler<ItemChangedEventArgs<object>> ItemChanged;
        event EventHandler Reloaded;
    }

    public interface IVisibilityContext
    {
        bool IsVisible(object item);

        bool CanSetVisible(object item);

        void SetVisible(object item, bool value);
    }

    public interface IViewingContext
    {
        bool CanFrame(IEnumerable<object> items);

        void Frame(IEnumerable<object> items);

        bool CanEnsureVisible(IEnumerable<object> items);

        void EnsureVisible(IEnumerable<object> items);
    }

    public interface ILayoutContext
    {
        BoundsSpecified GetBounds(object item, out Rectangle bounds);

        BoundsSpecified CanSetBounds(object item);

        void SetBounds(object item, Rectangle bounds, BoundsSpecified specified);
    }
}
