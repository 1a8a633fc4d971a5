/*
 * Holds the state shared by the repertoire component wizard: the object being edited, a chosen
 * target rig bag and a string-keyed dictionary of RepertoireWizardData. SupportedObjects turns an
 * object definition into a SupportedObjectType, and the introduction step stores that type's name
 * as the route name. RepertoireWizardData is a mutable holder for a target rig and two file paths.
 * The framework itself only adds a title and an icon to the base wizard form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Controls;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Home.Editors.Wizard;
using Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard.ComponentSetup;
using Home.Object;

namespace Home.Editors.RepertoireEditor.ObjectEditor.ObjectWizard
{
    public static class SupportedObjects
    {
        /// <summary>
        /// Helper method to check what type of object we are dealing with
        /// </summary>
        /// <param name="objectDefinition"></param>
        /// <returns></returns>
        public static SupportedObjectType GetType(IObjectDef objectDefinition)
        {
            // Default
            SupportedObjectType type = SupportedObjectType.Unsupported;

            // Every check runs, and a later match overwrites an earlier one. The priority from
            // lowest to highest is therefore MiniGame, FullBodySuit, RealTimeGame, LocomotionItem,
            // AnimationResourcePack, so an object that is both a mini game and a locomotion item
            // is reported as LocomotionItem.
            if (IO.DocumentProvider.DocumentProviderHelper.IsMiniGame(objectDefinition))
            {
                type = SupportedObjectType.MiniGame;
            }
            if (IO.DocumentProvider.DocumentProviderHelper.IsFullBodySuit(objectDefinition))
            {
                type = SupportedObjectType.FullBodySuit;
            }
            if (IO.DocumentProvider.DocumentProviderHelper.IsRealTimeGame(objectDefinition))
            {
                type = SupportedObjectType.RealTimeGame;
            }
            if (IO.DocumentProvider.DocumentProviderHelper.IsLocomotionItem(objectDefinition))
            {
                type = SupportedObjectType.LocomotionItem;
            }
            if (IO.DocumentProvider.DocumentProviderHelper.IsAnimationResourcePack(objectDefinition))
            {
                type = SupportedObjectType.AnimationResourcePack;
            }

            // Unsupported is returned only when none of the five checks match.
            return type;
        }
    }

    public class RepertoireWizardData
    {
        /// <summary>
        /// The three values are stored as given and can be replaced later through the setters.
        /// </summary>
        public RepertoireWizardData(string targetRig, string repertoireFilePath, string emotesFilepath)
        {
            m_targetRig = targetRig;
            m_repertoireFilepath = repertoireFilePath;
            m_emoteFilepath = emotesFilepath;            
        }

        public string TargetRig
        {
            get { return m_targetRig; }
            set { m_targetRig = value; }
        }

        public string RepertoireFilepath
        {
            get { return m_repertoireFilepath; }
            set { m_repertoireFilepath = value; }
        }

        public string EmoteFilepath
        {
            get { return m_emoteFilepath; }
            set { m_emoteFilepath = value; }
        }

        private string m_targetRig;
        private string m_repertoireFilepath;
        private string m_emoteFilepath;
    }

    public class RepertoireWizardFramework : WizardFramework
    {
        public RepertoireWizardFramework(WizardStep startStep, WizardRouteManager routeManager, IObjectDef objectDefinition)
            : base(startStep, routeManager)
        {
            // The steps read this definition through Object, and the introduction step classifies
            // it to choose the route.
            m_object = objectDefinition;

            // Data starts empty and holds no entries until one is added.
            m_data = new Dictionary<string, RepertoireWizardData>();

            // m_form is set up by the base constructor, which runs before this body.
            m_form.Text = "Repertoire Component Wizard";
            Bitmap image = (Bitmap)ResourceUtil.GetImage16(Resources.RepertoireImage);
            m_form.Icon = System.Drawing.Icon.FromHandle(image.GetHicon());
        }

        public IObjectDef Object
        {
            get { return m_object; }
        }

        public ObjectBag TargetRig
        {
            get { return m_targetRig; }
            set { m_targetRig = value; }
        }

        public Dictionary<string, RepertoireWizardData> Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        private Dictionary<string, RepertoireWizardData> m_data;
        private IObjectDef m_object;
        private ObjectBag m_targetRig;
    }
}
