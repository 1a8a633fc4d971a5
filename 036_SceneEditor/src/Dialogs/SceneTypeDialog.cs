/*
 * Shows a drop-down of scene types and, for the chosen one, its localised description plus the
 * memory limits, player cap and feature support looked up for that type. The constructor binds the
 * caller's dictionary to the combo box, picks the starting entry and fills the panel once. Each
 * later selection change refills the panel through the same method. The chosen type is read back
 * from the combo box's selected key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DccValidationLib.Heap;
using DccValidationLib.Limits;
using Home.Core;
using Home.Editors;

namespace SceneEditor.Dialogs
{
    public partial class SceneTypeDialog : Form
    {
        /// <summary>
        /// sceneTypes maps each type to its display text; currentSceneType is preselected when it
        /// is one of the keys, otherwise the first entry is.
        /// </summary>
        public SceneTypeDialog(Dictionary<SceneType, string> sceneTypes, SceneType currentSceneType)
        {
            InitializeComponent();
            m_sceneTypes = sceneTypes;
            // Wrapping the dictionary in a BindingSource makes each item a KeyValuePair, which is
            // why the display member is Value and the value member is Key.
            SceneTypeComboBox.DataSource = new BindingSource(m_sceneTypes, null);
            SceneTypeComboBox.DisplayMember = "Value";
            SceneTypeComboBox.ValueMember = "Key";

            if (m_sceneTypes.ContainsKey(currentSceneType))
            {
                SceneTypeComboBox.SelectedValue = currentSceneType;
            }
            else
            {
                // This branch relies on the dictionary holding at least one entry.
                SceneTypeComboBox.SelectedIndex = 0;
            }

            UpdateSceneTypeDesc();
        }

        public SceneType SelectedSceneType
        {
            get
            {
                SceneType sceneType;
                // The selected key is turned into its enum name and parsed back; if parsing fails,
                // the default SceneType value is returned.
                Enum.TryParse<SceneType>(SceneTypeComboBox.SelectedValue.ToString(), out sceneType);
                return sceneType;
            }
        }

        private void UpdateSceneTypeDesc()
        {
            // The enum name is the prefix for every localisation key below: a type named N uses
            // NDescription, NPlayerCapDetails and NFlashPlayerDetails.
            string sceneTypeName = SceneTypeComboBox.SelectedValue.ToString();
            SceneType sceneType;
            Enum.TryParse<SceneType>(sceneTypeName, out sceneType);

            string descriptionKey = sceneTypeName + "Description";
            OnlineOptionsTextBox.Text = ApplicationLocalisation.Instance.GetPhrase(descriptionKey);

            string playerCapKey = sceneTypeName + "PlayerCapDetails";
            if (ApplicationLocalisation.Instance.HasLocalisedPhrase(playerCapKey))
            {
                string playerCapDetails = ApplicationLocalisation.Instance.GetPhrase(playerCapKey);
                // The error provider serves as a note icon on the value label; setting an empty
                // string in the else branch removes any note left by a previously selected type.
                errorProviderSceneDetails.SetIconAlignment(labelMaxPlayers, ErrorIconAlignment.BottomRight);
                errorProviderSceneDetails.SetError(labelMaxPlayers, playerCapDetails);
            }
            else
            {
                errorProviderSceneDetails.SetError(labelMaxPlayers, string.Empty);
            }

            string flashPlayerKey = sceneTypeName + "FlashPlayerDetails";
            if (ApplicationLocalisation.Instance.HasLocalisedPhrase(flashPlayerKey))
            {
                string flashPlayerDetails = ApplicationLocalisation.Instance.GetPhrase(flashPlayerKey);
                errorProviderSceneDetails.SetIconAlignment(labelFlash, ErrorIconAlignment.BottomRight);
                errorProviderSceneDetails.SetError(labelFlash, flashPlayerDetails);
            }
            else
            {
                errorProviderSceneDetails.SetError(labelFlash, string.Empty);
            }

            // Every value comes from AssetLimits for the parsed type, so a name that fails to
            // parse shows the limits of the default SceneType.
            long mainLimit = AssetLimits.Get().GetMemLimitBytes(sceneType, HeapType.Main);
            long hostLimit = AssetLimits.Get().GetMemLimitBytes(sceneType, HeapType.Host);
            long vramLimit = AssetLimits.Get().GetMemLimitBytes(sceneType, HeapType.VRam);
            int playerCap = AssetLimits.Get().GetPlayerCap(sceneType);
            string inventory = AssetLimits.Get().IsFeatureSupported(sceneType, FeatureType.Inventory) ? "Yes" : "No";
            string furniture = AssetLimits.Get().IsFeatureSupported(sceneType, FeatureType.Furniture) ? "Yes" : "No";
            string video = AssetLimits.Get().IsFeatureSupported(sceneType, FeatureType.Video) ? "Yes" : "No";
            string browser = AssetLimits.Get().IsFeatureSupported(sceneType, FeatureType.Browser) ? "Yes" : "No";
            string flash = AssetLimits.Get().IsFeatureSupported(sceneType, FeatureType.Flash) ? "Yes" : "No";

            labelMainLimit.Text = DccValidationLib.FileSize.FileSize.GetFileSizeString(mainLimit);
            labelHostLimit.Text = DccValidationLib.FileSize.FileSize.GetFileSizeString(hostLimit);
            labelVRamLimit.Text = DccValidationLib.FileSize.FileSize.GetFileSizeString(vramLimit);
            labelMaxPlayers.Text = playerCap.ToString();
            labelInventory.Text = inventory;
            labelFurniture.Text = furniture;
            labelVideo.Text = video;
            labelBrowser.Text = browser;
            labelFlash.Text = flash;
        }

        private void SceneTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSceneTypeDesc();
        }

        private Dictionary<SceneType, string> m_sceneTypes;
    }
}
