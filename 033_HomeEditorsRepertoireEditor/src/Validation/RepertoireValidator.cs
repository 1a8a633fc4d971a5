namespace Home.Editors.RepertoireEditor.Validation
{
    using System.ComponentModel.Composition;
    using Home.Plugin;
    using Belravel.Atf.Dom;


    /// <summary>
    /// Validator for repertoire editor
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(RepertoireValidator))]
    public class RepertoireValidator : Validator
    {
        /// <summary>
        /// Replaced by each ValidateTree run, so a reference taken from Results goes stale after
        /// the next validation.
        /// </summary>
        private PluginResultsSet m_results = new PluginResultsSet();
        private bool m_validateOnNodeEvents;
        private bool m_validating;

        /// <summary>
        /// Validator started
        /// </summary>
        public event ValidationStarted m_onValidationStarted;

        /// <summary>
        /// Validator ended
        /// </summary>
        public event ValidationEnded m_onValidationEnded;

        /// <summary>
        /// Gets the results newly stored in the last validation
        /// </summary>
        public PluginResultsSet Results
        {
            get { return m_results; }
        }

        /// <summary>
        /// Whether the validator is running
        /// </summary>
        public bool IsValidating
        {
            get { return m_validating; }
        }

        /// <summary>
        /// When true, attribute changes and child insertions revalidate the touched subtree
        /// straight away; it is false until set.
        /// </summary>
        public bool ValidateOnNodeEvents
        {
            get { return m_validateOnNodeEvents; }
            set { m_validateOnNodeEvents = value; }
        }

        /// <summary>
        /// Empties the collected set and nulls LastResult across root's subtree, so no earlier
        /// result survives into the next collation.
        /// </summary>
        public void ClearLastResults(DomNode root)
        {
            //Remove the old results
            m_results.Results.Clear();

            foreach (DomNode node in root.Subtree)
            {
                IValidatable validatable = node.As<IValidatable>();
                if (validatable != null)
                {
                    validatable.LastResult = null;
                }
            }
        }

        /// <summary>
        /// Walks the whole tree from this validator's own node, not just the last validated
        /// subtree, so results of untouched nodes stay in the set.
        /// </summary>
        public void CollateLastResults()
        {
            foreach (DomNode node in base.DomNode.Subtree)
            {
                IValidatable validatable = node.As<IValidatable>();
                if (validatable != null && validatable.LastResult != null)
                {
                    m_results.Results.Add(validatable.LastResult);
                }
            }
        }

        /// <summary>
        /// Validate the entire content tree 
        /// </summary>
        /// <returns>Plugin Result</returns>
        public PluginResultsSet Validate()
        {
            // Returns null, without raising either event, while a validation is in progress,
            // including between OnBeginning and OnEnded.
            if (m_validating == false)
            {
                InvokeValidationStarted();

                var results = ValidateTree(base.DomNode);

                InvokeValidationEnded(results);

                return results;
            }

            return null;
        }

        /// <summary>
        /// Validate a subtree
        /// </summary>
        /// <param name="root">It is of type DomNode</param>
        /// <returns>PluginResultsSet</returns>
        private PluginResultsSet ValidateTree(DomNode root)
        {   
            // Make a new result set
            m_results = new PluginResultsSet();

            // Clearing must come before validating, because collation picks up every non-null
            // LastResult.
            ClearLastResults(root);

            foreach (DomNode node in root.Subtree)
            {
                IValidatable validatable = node.As<IValidatable>();
                if(validatable != null)
                {
                    validatable.LastResult = validatable.Validate();
                }
            }

            CollateLastResults();

            //Return the result set
            return m_results;
        }

        /// <summary>
        /// OnAttribute Changed event invoked by the validator when an attribute is changed
        /// </summary>
        /// <param name="sender">Object that is sending the event</param>
        /// <param name="e">Event Args</param>
        protected override void OnAttributeChanged(object sender, AttributeEventArgs e)
        {   
            if (m_validateOnNodeEvents)
            {
                // Only the changed node and its descendants are revalidated.
                ValidateTree(e.DomNode);
            }

            base.OnAttributeChanged(sender, e);
        }

        /// <summary>
        /// On Child Inserted event invoked by the validator when a child node is inserted
        /// </summary>
        /// <param name="sender">Object that is sending the event</param>
        /// <param name="e">Event Args</param>
        protected override void OnChildInserted(object sender, ChildEventArgs e)
        {
            if (m_validateOnNodeEvents)
            {
                // The parent's subtree covers the inserted child and its siblings.
                ValidateTree(e.Parent);
            }

            base.OnChildInserted(sender, e);
        }

        /// <summary>
        /// On Begin event invoked by the validator to signal starting of validation
        /// </summary>
        /// <param name="sender">An object from where the event is invoked</param>
        /// <param name="e">Event Args</param>
        protected override void OnBeginning(object sender, System.EventArgs e)
        {   
            InvokeValidationStarted();

            base.OnBeginning(sender, e);
        }

        /// <summary>
        /// On End event invoked by the validator to signal end of validation
        /// </summary>
        /// <param name="sender">An object from where the event is invoke</param>
        /// <param name="e">Event Args</param>
        protected override void OnEnded(object sender, System.EventArgs e)
        {
            // Reports whatever the last ValidateTree left, which predates this transaction when
            // node events are off.
            InvokeValidationEnded(m_results);

            base.OnEnded(sender, e);
        }

        /// <summary>
        /// Invokes the validation started event.
        /// </summary>
        private void InvokeValidationStarted()
        {
            // Handlers run before the flag is set, so they still see IsValidating as false.
            if (m_onValidationStarted != null)
            {
                m_onValidationStarted();
            }

            m_validating = true;
        }

        /// <summary>
        /// Invokes the validation ended event.
        /// </summary>
        private void InvokeValidationEnded(PluginResultsSet results)
        {
            // Handlers still see IsValidating as true; it clears only after they return.
            if (m_onValidationEnded != null)
            {
                m_onValidationEnded(results);
            }

            m_validating = false;
        }
    }
}
