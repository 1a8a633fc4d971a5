/*
 * Wraps a CompanionTypeBody and, when the step is left, registers CustomiseCompanionType with the
 * TemplateWizardFramework under the key in ms_customisationName so it can run later against the
 * created object definition. Enter removes any registration under that key first, so stepping back
 * and forward again leaves just one. The callback reads the body's choice when it runs, not when
 * it is registered. For Basic it makes config_basic.xml the object's config.xml and strips sound
 * bank, particle and flying animation resources; for Advanced it only drops config_basic.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Home.Core;
using Home.Object;
using Home.Object.Templates;
using Home.Editors.Wizard;

namespace Home.ObjectEditor.Wizard
{
    /// <summary>
    /// Companion type selection step for the template wizard framework
    /// </summary>
    public class CompanionTypeStep : WizardStep
    {
        public CompanionTypeStep()
            : base("CompanionType")
        {
            m_body = new CompanionTypeBody();
            // Subscribing here makes Valid follow the selection as soon as a radio button is
            // checked, not only on entry.
            m_body.OptionSelected += new EventHandler(OnOptionSelected);
        }

        /// <summary>
        /// Called when entered from an other step in the wizard
        /// </summary>
        /// <param name="previousStep">previous step</param>
        /// <param name="framework">framework</param>
        public override void Enter(WizardStep previousStep, WizardFramework framework)
        {
            base.Enter(previousStep, framework);

            // The body persists across visits, so returning to this step keeps the earlier choice
            // and its validity.
            Valid = (m_body.SelectedType != CompanionTypeBody.CompanionType.None);

            // Ensure we've not added this customisation if already added (i.e moved back a step)
            TemplateWizardFramework castFramework = m_framework as TemplateWizardFramework;

            if (castFramework.HasCustomisation(ms_customisationName))
            {
                castFramework.RemoveCustomisation(ms_customisationName);
            }
        }

        /// <summary>
        /// Called when exiting this step
        /// </summary>
        public override void Exit()
        {
            TemplateWizardFramework framework = m_framework as TemplateWizardFramework;
            // The delegate is bound to this instance, so the later call sees m_body's selection at
            // that time.
            TemplateWizardFramework.CustomiseProcess process = new TemplateWizardFramework.CustomiseProcess(CustomiseCompanionType);

            framework.AddCustomisation(ms_customisationName, process);
        }

        /// <summary>
        /// Gets the body for this step
        /// </summary>
        public override WizardBody Body
        {
            get { return m_body; }
        }

        /// <summary>
        /// With the selection still None neither branch runs and the object is left unchanged.
        /// </summary>
        public void CustomiseCompanionType(IObjectDef objectDef)
        {
            if (m_body.SelectedType == CompanionTypeBody.CompanionType.Basic)
            {
                CustomiseBasicCompanion(objectDef);
            }
            else if (m_body.SelectedType == CompanionTypeBody.CompanionType.Advanced)
            {
                CustomiseAdvancedCompanion(objectDef);
            }
        }

        private void OnOptionSelected(object sender, EventArgs args)
        {
            Valid = (m_body.SelectedType != CompanionTypeBody.CompanionType.None);
        }

        private void CustomiseBasicCompanion(IObjectDef objectDef)
        {
            string basicConfigPath = string.Empty;
            string advConfigPath = string.Empty;

            ObjectResource basicResource = objectDef.GetResource("config_basic.xml");
            ObjectResource advResource = objectDef.GetResource("config.xml");

            // The swap happens only when both config resources exist and both are local files;
            // otherwise no resource entries change here.
            if ((basicResource != null) && (advResource != null))
            {
                ObjectLocalResource basicLocalResource = basicResource as ObjectLocalResource;
                ObjectLocalResource advLocalResource = advResource as ObjectLocalResource;

                if ((basicLocalResource != null) && (advLocalResource != null))
                {
                    basicConfigPath = basicLocalResource.FullFilePath;
                    advConfigPath = advLocalResource.FullFilePath;

                    // The basic entry takes over the advanced entry's File. The advanced entry and
                    // its file on disk are then removed, and the basic entry is renamed to
                    // config.xml, leaving one entry under that name.
                    basicLocalResource.File = advLocalResource.File;
                    RemoveUnusedResource(objectDef, "config.xml");
                    basicLocalResource.Name = "config.xml";
                }
            }

            // The old config.xml file was just deleted by RemoveUnusedResource, so the basic file
            // is copied to that path and then removed; config_basic.xml's content ends up as
            // config.xml.
            PathUtils.CopyFile(basicConfigPath, advConfigPath, false);
            PathUtils.DeleteFile(basicConfigPath, false);

            // Remove the unneceessary advanced resources
            RemoveAdvancedResources(objectDef);
        }

        private void CustomiseAdvancedCompanion(IObjectDef objectDef)
        {
            RemoveUnusedResource(objectDef, "config_basic.xml");
        }

        /// <summary>
        /// Deletes a resource's file only when the resource is local and the file exists, but
        /// removes the entry from the definition whenever the name is found; a name that is not
        /// found does nothing.
        /// </summary>
        private void RemoveUnusedResource(IObjectDef objectDef, string resourceName)
        {
            ObjectResource objRes = objectDef.GetResource(resourceName);

            if (objRes != null)
            {
                ObjectLocalResource objLocalRes = objRes as ObjectLocalResource;

                if (objLocalRes != null)
                {
                    if (File.Exists(objLocalRes.FullFilePath))
                    {
                        PathUtils.DeleteFile(objLocalRes.FullFilePath, false);
                    }

                    // A .bnk file may have a sibling with the same name and a .bank extension,
                    // which is deleted too; the extension test is an exact, case-sensitive
                    // comparison.
                    if (Path.GetExtension(objLocalRes.FullFilePath) == ".bnk")
                    {
                        string bankFile = Path.ChangeExtension(objLocalRes.FullFilePath, ".bank");

                        if (File.Exists(bankFile))
                        {
                            PathUtils.DeleteFile(bankFile, false);
                        }
                    }
                }

                objectDef.RemoveResource(objRes);
            }
        }

        private void RemoveAdvancedResources(IObjectDef objectDef)
        {
            // Remove unused companion resources from template objects
            List<ObjectResource> soundBanks = objectDef.GetResources("soundbank");

            foreach (ObjectResource objRes in soundBanks)
            {
                // Removal goes by name, so RemoveUnusedResource looks each resource up again
                // before removing it.
                RemoveUnusedResource(objectDef, objRes.Name);
            }

            List<ObjectResource> particles = objectDef.GetResources("particle");

            foreach (ObjectResource objRes in particles)
            {
                RemoveUnusedResource(objectDef, objRes.Name);
            }

            List<ObjectResource> anims = objectDef.GetResources("anim");

            foreach (ObjectResource objRes in anims)
            {
                // Names are lowercased before the lookup, so ANI.Fly matches ani.fly; animations
                // not in ms_flyingAnims are kept.
                if (ms_flyingAnims.Contains(objRes.Name.ToLower()))
                {
                    RemoveUnusedResource(objectDef, objRes.Name);
                }
            }
        }

        private CompanionTypeBody m_body;

        /// <summary>
        /// Shared key for Enter's removal and Exit's registration, so both refer to the same
        /// customisation.
        /// </summary>
        private static string ms_customisationName = "CompanionType";
        private static ICollection<string> ms_flyingAnims = new string[] { "ani.flap", "ani.sat", "ani.land", "ani.twist", "ani.fly" };
    }
}
