/*
 * Wizard step that wraps the repertoire setup page and turns its validation into the step's Valid
 * flag. On Enter, if the object's "rigs" metadata holds a known rig uuid, that rig is selected and
 * locked. Exit stores the page's values in the framework's Data under the selected rig alias when
 * the page validates. The commit step later reads those entries.
 */
using System;
using Belravel.Atf;
using Home.Object;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.Wizard;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentSetup
{
    internal class RepertoireComponentWizardStep : WizardStep
    {
        public RepertoireComponentWizardStep(string repertoireFilepath, string emotesFilepath, string targetRigId)
        {
            m_body = new RepertoireComponentWizardBody(repertoireFilepath, emotesFilepath, targetRigId);
            m_body.OnModified += this.OnModified;
            m_config = RepertoireConfig.GetInstance();
        }

        public override WizardBody Body
        {
            get { return m_body; }
        }

        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);
            RepertoireWizardFramework repertoireFramework = framework as RepertoireWizardFramework;
            
            if(repertoireFramework.Object != null)
            {
                string rigs = repertoireFramework.Object.Metadata.GetData("rigs");
                // The metadata value is used as a key into the uuid map; a missing or unknown
                // value leaves the page's own selection unchanged.
                if (!string.IsNullOrEmpty(rigs) && m_config.TargetRigs.UuidToTargetMap.ContainsKey(rigs))
                {
                    var metadataRigs = m_config.TargetRigs.UuidToTargetMap[rigs];
                    // The false flag is assigned to the combo box's Enabled, so the rig found in
                    // the metadata cannot be changed on this page.
                    m_body.SelectTargetRig(metadataRigs.Name, false);
                }
            }
            // Validating on entry sets Valid correctly before the user has edited anything.
            base.Valid = m_body.ValidateWizardBody();
        }

        public override void Exit()
        {
            if(m_body.ValidateWizardBody())
            {
                RepertoireWizardFramework repertoireFramework = m_framework as RepertoireWizardFramework;
                if(m_config.TargetRigs.AliasToTargetMap.ContainsKey(m_body.TargetRigAlias))
                {
                    string rigId = m_config.TargetRigs.AliasToTargetMap[m_body.TargetRigAlias].Id;
                    // The entry is stored under the rig alias, carrying the rig's Id and both
                    // paths, and the commit step writes one target bag for each entry in Data.
                    repertoireFramework.Data[m_body.TargetRigAlias] = new RepertoireWizardData(rigId, m_body.RepertoirePath, m_body.EmotesPath);
                    base.Valid = true;
                }
            }
        }

        private void OnModified(object sender, EventArgs e)
        {
            // Valid simply mirrors the page's validation result after each change.
            if (m_body.ValidateWizardBody())
            {
                Valid = true;
            }
            else
            {
                Valid = false;
            }
        }

        #region Fields
        private RepertoireComponentWizardBody m_body;
        private RepertoireConfig m_config;
        #endregion
    }
}
