// Stand-in for the outside Belravel.Atf framework: Dom.Observer (an extension watching its node's subtree),
// Validator (an observer that also follows the validation context's transactions) and UniqueIdValidator.
// Written from this project's callers.
using System;
using System.Collections.Generic;

namespace Belravel.Atf.Dom
{
    public abstract class Observer : DomNodeAdapter
    {
        protected override void OnNodeSet()
        {
            DomNode.AttributeChanging += (s, e) => OnAttributeChanging(s, e);
            DomNode.AttributeChanged += (s, e) => OnAttributeChanged(s, e);
            DomNode.ChildInserting += (s, e) => OnChildInserting(s, e);
            DomNode.ChildInserted += (s, e) =>
            {
                OnChildInserted(s, e);
                foreach (DomNode node in e.Child.Subtree)
                {
                    AddNode(node);
                }
            };
            DomNode.ChildRemoving += (s, e) =>
            {
                OnChildRemoving(s, e);
                foreach (DomNode node in e.Child.Subtree)
                {
                    RemovingNode(node);
                }
            };
            DomNode.ChildRemoved += (s, e) =>
            {
                OnChildRemoved(s, e);
                foreach (DomNode node in e.Child.Subtree)
                {
                    RemoveNode(node);
                }
            };
            foreach (DomNode node in DomNode.Subtree)
            {
                AddNode(node);
            }
            base.OnNodeSet();
        }

        /// <summary>Called for each node of the subtree, at start and when inserted.</summary>
        protected virtual void AddNode(DomNode node)
        {
        }

        protected virtual void RemovingNode(DomNode node)
        {
        }

        protected virtual void RemoveNode(DomNode node)
        {
        }

        protected virtual void OnAttributeChanging(object sender, AttributeEventArgs e)
        {
        }

        protected virtual void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
        }

        protected virtual void OnChildInserting(object sender, ChildEventArgs e)
        {
        }

        protected virtual void OnChildInserted(object sender, ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoving(object sender, ChildEventArgs e)
        {
        }

        protected virtual void OnChildRemoved(object sender, ChildEventArgs e)
        {
        }
    }

    public abstract class Validator : Observer
    {
        private readonly List<IValidationContext> m_contexts = new List<IValidationContext>();

        /// <summary>True between a context's Beginning and its Ended or Cancelled.</summary>
        protected bool Validating { get; private set; }

        protected override void AddNode(DomNode node)
        {
            IValidationContext context = node.As<IValidationContext>();
            if (context != null && !m_contexts.Contains(context))
            {
                m_contexts.Add(context);
                context.Beginning += OnBeginningHandler;
                context.Cancelled += OnCancelledHandler;
                context.Ending += OnEnding;
                context.Ended += OnEndedHandler;
            }
            base.AddNode(node);
        }

        protected override void RemoveNode(DomNode node)
        {
            IValidationContext context = node.As<IValidationContext>();
            if (context != null && m_contexts.Remove(context))
            {
                context.Beginning -= OnBeginningHandler;
                context.Cancelled -= OnCancelledHandler;
                context.Ending -= OnEnding;
                context.Ended -= OnEndedHandler;
            }
            base.RemoveNode(node);
        }

        private void OnBeginningHandler(object sender, EventArgs e)
        {
            Validating = true;
            OnBeginning(sender, e);
        }

        private void OnCancelledHandler(object sender, EventArgs e)
        {
            OnCancelled(sender, e);
            Validating = false;
        }

        private void OnEndedHandler(object sender, EventArgs e)
        {
            OnEnded(sender, e);
            Validating = false;
        }

        protected virtual void OnBeginning(object sender, EventArgs e)
        {
        }

        protected virtual void OnCancelled(object sender, EventArgs e)
        {
        }

        protected virtual void OnEnding(object sender, EventArgs e)
        {
        }

        protected virtual void OnEnded(object sender, EventArgs e)
        {
        }
    }

    /// <summary>Keeps the ids of the nodes in its subtree unique, renaming an inserted node whose id is taken.</summary>
    public class UniqueIdValidator : Validator
    {
        private readonly UniqueNamer m_namer = new UniqueNamer();
        private bool m_renaming;

        protected override void AddNode(DomNode node)
        {
            AttributeInfo idAttribute = node.Type.IdAttribute;
            if (idAttribute != null)
            {
                string id = node.GetId();
                if (!string.IsNullOrEmpty(id))
                {
                    string unique = m_namer.Name(id);
                    if (unique != id)
                    {
                        m_renaming = true;
                        try
                        {
                            OnIdCollision(node, unique);
                        }
                        finally
                        {
                            m_renaming = false;
                        }
                    }
                }
            }
            base.AddNode(node);
        }

        /// <summary>Called when a node's id is taken; uniqueId is free. By default the node takes it.</summary>
        protected virtual void OnIdCollision(DomNode node, string uniqueId)
        {
            node.SetAttribute(node.Type.IdAttribute, uniqueId);
        }

        protected override void RemoveNode(DomNode node)
        {
            string id = node.GetId();
            if (!string.IsNullOrEmpty(id))
            {
                m_namer.Retire(id);
            }
            base.RemoveNode(node);
        }

        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {
            if (!m_renaming && e.AttributeInfo == e.DomNode.Type.IdAttribute)
            {
                string oldId = e.OldValue as string;
                if (!string.IsNullOrEmpty(oldId))
                {
                    m_namer.Retire(oldId);
                }
                string newId = e.NewValue as string;
                if (!string.IsNullOrEmpty(newId))
                {
                    string unique = m_namer.Name(newId);
                    if (unique != newId)
                    {
                        m_renaming = true;
                        try
                        {
                            OnIdCollision(e.DomNode, unique);
                        }
                        finally
                        {
                            m_renaming = false;
                        }
                    }
                }
            }
            base.OnAttributeChanged(sender, e);
        }
    }
}
