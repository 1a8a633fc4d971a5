// Stand-in for the outside Belravel.Atf framework: Adaptation (IAdaptable, IDecoratable, the As/Is/Cast
// extension methods and the Adapter base class). Written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belravel.Atf.Adaptation
{
    /// <summary>An object that can hand out an object of another type standing for it.</summary>
    public interface IAdaptable
    {
        object GetAdapter(Type type);
    }

    /// <summary>An object that can hand out every object of a type that decorates it.</summary>
    public interface IDecoratable
    {
        IEnumerable<object> GetDecorators(Type type);
    }

    public static class Adapters
    {
        /// <summary>The object itself if it is a T, else its adapter of type T, else null.</summary>
        public static T As<T>(this object reference) where T : class
        {
            return As(reference, typeof(T)) as T;
        }

        public static object As(this object reference, Type type)
        {
            if (reference == null)
            {
                return null;
            }
            if (type.IsInstanceOfType(reference))
            {
                return reference;
            }
            IAdaptable adaptable = reference as IAdaptable;
            if (adaptable != null)
            {
                object adapter = adaptable.GetAdapter(type);
                if (adapter != null && type.IsInstanceOfType(adapter))
                {
                    return adapter;
                }
            }
            return null;
        }

        public static bool Is<T>(this object reference) where T : class
        {
            return As<T>(reference) != null;
        }

        /// <summary>As As, but throws when there is no adapter.</summary>
        public static T Cast<T>(this object reference) where T : class
        {
            T result = As<T>(reference);
            if (result == null)
            {
                throw new AdaptationException(typeof(T).Name + " adapter required");
            }
            return result;
        }

        /// <summary>Every object of type T standing for the reference: itself and its decorators.</summary>
        public static IEnumerable<T> AsAll<T>(this object reference) where T : class
        {
            if (reference == null)
            {
                yield break;
            }
            HashSet<object> seen = new HashSet<object>();
            T self = reference as T;
            if (self != null)
            {
                seen.Add(self);
                yield return self;
            }
            IDecoratable decoratable = reference as IDecoratable;
            if (decoratable != null)
            {
                foreach (object decorator in decoratable.GetDecorators(typeof(T)))
                {
                    T t = decorator as T;
                    if (t != null && seen.Add(t))
                    {
                        yield return t;
                    }
                }
            }
            else if (self == null)
            {
                T adapter = As<T>(reference);
                if (adapter != null)
                {
                    yield return adapter;
                }
            }
        }

        /// <summary>Adapts each item to T, skipping those that can't be.</summary>
        public static IEnumerable<T> AsIEnumerable<T>(this IEnumerable items) where T : class
        {
            if (items == null)
            {
                yield break;
            }
            foreach (object item in items)
            {
                T t = As<T>(item);
                if (t != null)
                {
                    yield return t;
                }
            }
        }

        public static bool Any<T>(this IEnumerable items) where T : class
        {
            foreach (T t in AsIEnumerable<T>(items))
            {
                return true;
            }
            return false;
        }
    }

    public class AdaptationException : InvalidOperationException
    {
        public AdaptationException(string message)
            : base(message)
        {
        }
    }

    /// <summary>Base of adapters: stands for an adaptee and hands on adaptation requests to it.</summary>
    public class Adapter : IAdaptable, IDecoratable
    {
        private object m_adaptee;

        public Adapter()
        {
        }

        public Adapter(object adaptee)
        {
            m_adaptee = adaptee;
        }

        public object Adaptee
        {
            get { return m_adaptee; }
            set
            {
                object old = m_adaptee;
                m_adaptee = value;
                OnAdapteeChanged(old);
            }
        }

        protected virtual void OnAdapteeChanged(object oldAdaptee)
        {
        }

        public T As<T>() where T : class
        {
            return Adapters.As<T>(this);
        }

        public bool Is<T>() where T : class
        {
            return Adapters.As<T>(this) != null;
        }

        public T Cast<T>() where T : class
        {
            return Adapters.Cast<T>(this);
        }

        public virtual object GetAdapter(Type type)
        {
            if (type.IsInstanceOfType(this))
            {
                return this;
            }
            return Adapters.As(m_adaptee, type);
        }

        public virtual IEnumerable<object> GetDecorators(Type type)
        {
            IDecoratable decoratable = m_adaptee as IDecoratable;
            if (decoratable != null)
            {
                return decoratable.GetDecorators(type);
            }
            object adapter = GetAdapter(type);
            return adapter != null ? new object[] { adapter } : new object[0];
        }
    }
}
