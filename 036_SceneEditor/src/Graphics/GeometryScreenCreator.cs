using System.Windows.Forms;

using Pridaren.Dom;
using SceneEditor.Dialogs;

namespace SceneEditor.Graphics
{
    /// <summary>
    /// Makes a video screen that plays on a material of a model's geometry: asks for the
    /// material's name and adds the screen beside the model, applied to the geometry.
    /// </summary>
    public class GeometryScreenCreator : SceneDialog
    {
        public GeometryScreenCreator(DomObject model)
            : base("Create Geometry Screen", new TextBox())
        {
            m_model = model;
            m_materialName = (TextBox)Controls[0];
            m_materialName.Dock = DockStyle.Top;
            Height = 120;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && m_materialName.Text.Trim().Length > 0 && m_model.Parent != null)
            {
                DomObject screenObject = new DomObject(VideoScreen.Type);
                VideoScreen screen = screenObject.CreateInterface<VideoScreen>();
                screen.ApplyToGeometry = true;
                screen.Material = m_materialName.Text.Trim();
                m_model.Parent.AddChild(m_model.MetaElement.Name, screenObject);
            }
            base.OnFormClosing(e);
        }

        private DomObject m_model;
        private TextBox m_materialName;
    }
}
