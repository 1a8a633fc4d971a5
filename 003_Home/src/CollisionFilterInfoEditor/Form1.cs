using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Home.Dcc.CollisionFilter;
using Home.Core;
using System.IO;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using DccCommsHelper = DccComms.DccCommsWrapper;

namespace CollisionFilterInfoEditor {
	public partial class Form1 : Form {
		private readonly DccCommsHelper m_dccCommsHelper;
		private readonly SystemSetup m_systemSetup;
		private readonly IFilterInfoController m_filterInfoController;
		private readonly IFilterInfoModel m_filterInfoModel;
		private bool m_userClickedOk;
		private readonly bool m_auditMode;
		private bool m_uiInited;


		[SuppressMessage("microsoft.design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Bug fix, article 3977 of 4823: DEV:f_example_dev_audits_4823"),
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="1", Justification="Bug fix, article 3977 of 4823: DEV:f_example_dev_audits_4823")]
		public Form1(string[] args) {
			string xTitle = "";
			// first arg is the window title
			if (args.Length > 0) {
				xTitle = args[0];
			}
			// second arg is a flag for audit mode
			if (args.Length > 1) {
				// Audit mode needs the second argument to be exactly "-audit"; any other value
				// leaves it off.
				m_auditMode = args[1] == "-audit";
			}

			m_dccCommsHelper = new DccCommsHelper(xTitle);
			m_dccCommsHelper.StayAboveDccApp(this);

			Home.Core.FileUtils.Primer.Initialise();
			InitializeComponent();

			string pathToSetup = Path.Combine(PathUtils.GetToolsRoot(), "config\\CollisionFilterSystem.xml");
			m_systemSetup = SystemSetupIo.LoadFromFile(pathToSetup);

			// the controller updates the model with selections, and 
			// raises events to the view indicating the view should update itself
			m_filterInfoController = new FilterInfoController();
			m_filterInfoController.InitSystemSetup(m_systemSetup);

			// the model holds the 32-bit value
			m_filterInfoModel = new FilterInfoModel();
			m_filterInfoModel.SetSystemSetup(m_systemSetup);

			// the user interface is flexible, and can be populated 
			// with any number of "layers"
			List<KeyValuePair<string, string>> bitfieldNameDescriptions = new List<KeyValuePair<string, string>>();
			List<SystemLayer> layers = new List<SystemLayer>();
			foreach (var layer in m_systemSetup.Layers) {
				bitfieldNameDescriptions.Add(new KeyValuePair<string, string>(layer.Name, layer.Description));
				// Every layer names a bitfield entry, but only layers with LayerMod are offered as
				// selectable layers.
				if (layer.LayerMod) {
					layers.Add(layer);
				}
			}

			IFilterInfoView filterInfoView = this.filterInfoView1;
			filterInfoView.PopulateLayers(layers);
			filterInfoView.PopulatePresets(m_systemSetup.Presets);
			filterInfoView.PopulateBitfield(bitfieldNameDescriptions);
			filterInfoView.WireUp(m_filterInfoController, m_filterInfoModel);

			this.infoIconLabel.Image = SystemIcons.Information.ToBitmap();
			// DoDccSelect is set false below, so this handler sends nothing unless that setting is
			// changed.
			this.meshChooser1.OnMeshSelected += new MeshChooser.MeshSelected(this.meshChooser_OnMeshSelected_LiveUpdate);
			this.meshChooser1.OnMeshSelected += new MeshChooser.MeshSelected(this.meshChooser_OnMeshSelected_ShowSettings);
			this.FormClosed += new FormClosedEventHandler(this.ApplyValueIfUserClickedOk);

			// hide the info panel for now
			infoPanel.Visible = false;

			// when an object is selected, this window won't make it become selected in DCC  
			meshChooser1.DoDccSelect = false;

			if (m_auditMode) {
				this.Text = "Audit Collision Filter";

				// present the list of ALL potentially selectable meshes
				meshChooser1.SetMeshInfoList(DccComms_GetMeshInfos(false));

				// allow multiple-mesh selection
				meshChooser1.AllowMultiSelect(true);

				// With OK hidden, audit mode has no way to write a value back.
				SetupReadonlyMode();
			} else {
				this.Text = "Customize Collision Filter";

				// present the list of CURRENTLY SELECTED meshes
				meshChooser1.SetMeshInfoList(DccComms_GetMeshInfos(true));
				meshChooser1.AllowMultiSelect(false);

				// When the selected meshes disagree, the editor stays hidden and OK stays disabled
				// until a mesh is picked as the starting point.
				if (!meshChooser1.IsUniform()) {
					// multi-select mesh wizard
					ShowSettingsEditor(false);
					infoPanel.Visible = true;
					okButton.Enabled = false;
				} else {
					// single mesh wizard
					MeshInfo meshInfo = meshChooser1.GetMeshInfo(0);
					if (meshInfo != null) {
						m_filterInfoController.RequestSet32BitValue(meshInfo.Get32BitValue());
					}
				}
			}

			{
				int numSelectedMeshes = meshChooser1.GetMeshNames().Length;
				// With one mesh this reads "(1 Mesh)", and with three it reads "(3 Meshes)".
				okButton.Text = string.Format("Apply Settings To All ({0} Mesh{1})", numSelectedMeshes, numSelectedMeshes == 1 ? "" : "es");
				meshChooser1.InitFilterTechnology(m_systemSetup);
				// Filtering of the mesh list is turned on only in audit mode.
				meshChooser1.AllowFiltering = m_auditMode;
			}
		}

		private void SetupReadonlyMode() {
			modelContainer.Enabled = false;

			okButton.Visible = false;
			cancelButton.Text = "Close";
		}

		private void ShowSettingsEditor(bool show) {
			settingsLabel.Visible = show;
			modelContainer.Visible = show;
		}

		private void meshChooser_OnMeshSelected_ShowSettings(List<MeshInfo> meshInfos) {
			// Until Load has run, selection events are ignored, so they cannot re-enable OK or
			// re-show the editor that the constructor set up.
			if (!m_uiInited) {
				return;
			}

			// handle mesh selection updates from this.meshChooser1
			if (meshInfos.Count == 0) {
				return;
			}
			MeshInfo meshInfo = meshInfos[0];
			if (meshInfo == null) {
				return;
			}

			// reset save panel
			infoPanel.BackColor = System.Drawing.SystemColors.Control;

			// want ok enabled
			okButton.Enabled = true;

			// setup ui for single mesh marking
			modelContainer.Visible = true;
			settingsLabel.Visible = true;
			m_filterInfoController.RequestSet32BitValue(meshInfo.Get32BitValue());
		}
		private void meshChooser_OnMeshSelected_LiveUpdate(List<MeshInfo> meshInfos) {
			// handle mesh selection updates from this.meshChooser1
			if (this.meshChooser1.DoDccSelect) {
				DccComms_SelectMeshes(meshInfos);
			}
		}

		private void Form1_Load(object sender, EventArgs e) {
			m_uiInited = true;
		}

		private void ApplyValueIfUserClickedOk(object sender, FormClosedEventArgs e) {
			if (m_userClickedOk) {
				DccComms_ApplyValue();
			}
		}

		#region Button clicks
		private void cancelButton_Click(object sender, EventArgs e) {
			Close();
		}

		private void okButton_Click(object sender, EventArgs e) {
			// This flag must be set before Close, because the FormClosed handler reads it.
			m_userClickedOk = true;
			Close();
		}
		#endregion Button clicks


		#region DccComms
		private List<MeshInfo> DccComms_GetMeshInfos(bool getSelected) {
			string xCommandName = getSelected ? "HIPC_EditCollisionFilterInfo_GetValues" : "HIPC_EditCollisionFilterInfo_GetAllValues";
			string xResult = m_dccCommsHelper.TryCall(xCommandName) as string;

			// can't connect to DCC - here's data to fool the rest of the code into thinking we're on track...
			if (xResult == null) {
				// A single placeholder mesh with value "0" keeps the list non-empty when the host
				// gives no reply, so the button reads "1 Mesh".
				return new List<MeshInfo>(new MeshInfo[] { new MeshInfo("Failed to connect to DCC application", "0", m_systemSetup) });
			}

			string[] xBits = xResult.Split(",".ToCharArray());
			List<MeshInfo> xViewData = new List<MeshInfo>();
			// The reply is read as name,value pairs, so "a,1,b,2" gives two meshes, and a trailing
			// unpaired item, as in "a,1,b", is dropped.
			int howMany = xBits.Length / 2;
			for (int index = 0; index < howMany; ++index) {
				xViewData.Add(new MeshInfo(xBits[index * 2], xBits[index * 2 + 1], m_systemSetup));
			}
			return xViewData;
		}

		[SuppressMessage("microsoft.design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Bug fix, article 3424:DEV:Sam's annotation edits should not be ignored")]
		private void DccComms_ApplyValue() {
			string[] xSelectedPaths = this.meshChooser1.GetMeshNames();
			// convert the paths since DCC doesn't use /
			for (int i = 0; i < xSelectedPaths.Length; i++) {
				// The host path separator is '|', so every '/' is swapped before the paths are
				// sent.
				xSelectedPaths[i] = xSelectedPaths[i].Replace('/', '|');
			}
			// -1 is sent whenever the model matches the default preset; only other settings send
			// the model's own value.
			int xValue = -1;

			// only set the value if it's not the default option...
			if (!m_filterInfoModel.IsEquivalent(m_systemSetup.GetDefaultPreset())) {
				xValue = (int)m_filterInfoModel.Get32BitValue();
			}

			m_dccCommsHelper.TryCall("HIPC_EditCollisionFilterInfo_SetValue", xSelectedPaths, xValue);
		}
		
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Bug fix, article 3424:DEV:Sam's annotation edits should not be ignored")]
		private void DccComms_SelectMeshes(List<MeshInfo> meshInfos) {
			// An empty selection sends no select request to the host.
			if (meshInfos.Count == 0) {
				return;
			}

			List<string> xSelectedPaths = new List<string>();
			foreach (MeshInfo meshInfo in meshInfos) {
				xSelectedPaths.Add(meshInfo.FullName);
			}

			m_dccCommsHelper.TryCall("HomeSelect", new object[] { xSelectedPaths.ToArray() });
		}
		#endregion DccComms
	}
}
