/*
 * Round-trips reflection assignments between a stub DCC host, the scene model and the editor's
 * grid view. The first test reads two materials and two meshes from the host, maps them into a
 * SceneView and edits two cells. It then writes the result back and checks the host's scene text
 * for the new reflection id and the per-mesh codes. The second test checks that two meshes from a
 * mock with no materials survive ModelToView and ViewToModel with code 0.
 */
using DccComms;
using DccLink.Tests;
using DynRefEditor.Convert;
using DynRefEditor.Model;
using DynRefEditor.View;
using Xunit;

namespace DynRefEditor.Tests
{
    public class DynRefTests
    {
        [Fact]
        public void GridShowsTheDccSceneAndWritesAChangedAssignmentBack()
        {
            using (DccHostRun host = new DccHostRun("<Scene><Material name='Mirror' reflectionId='0' /><Material name='Glass' reflectionId='1' />"
                + "<Mesh name='|r|floor' reflectCode='1' selected='1' /><Mesh name='|r|wall' reflectCode='' selected='0' /></Scene>"))
            {
                DccCommsWrapper dcc = new DccCommsWrapper(host.Id);
                ISceneModel model = ModelDcc.GetModelFromDccComms(dcc);
                Assert.Equal(2, model.Materials.Count);
                Assert.Equal("floor", model.Meshes[0].ShortMeshName);
                Assert.True(model.Meshes[0].Selected);
                // an empty code reads as every material
                Assert.Equal(ModelView.MESH_REFLECT_CODE_NONE, model.Meshes[1].ReflectCode);

                SceneView view = new SceneView();
                ISceneView grid = view;
                ModelView.ModelToView(model, grid);
                // Floor's code 1 sets only bit 0, the first column (Mirror), so Glass in the
                // second column is unchecked.
                Assert.True(grid.GetValue("Mirror", "|r|floor"));
                Assert.False(grid.GetValue("Glass", "|r|floor"));
                Assert.True(grid.GetValue("Glass", "|r|wall"));

                // Glass now on every mesh: its id becomes NONE; the codes keep the column bits
                grid.SetValue("Glass", "|r|floor", true);
                grid.SetValue("Mirror", "|r|wall", false);
                ModelDcc.SetModelFromDccComms(dcc, ModelView.ViewToModel(grid));
                string scene = host.Scene();
                Assert.Contains("name=\"Glass\" reflectionId=\"-1\"", scene);
                // Floor now holds bit 0 for Mirror plus bit 1 for Glass, 1 + 2 = 3; wall keeps
                // only bit 1, giving 2.
                Assert.Contains("name=\"|r|floor\" reflectCode=\"3\"", scene);
                Assert.Contains("name=\"|r|wall\" reflectCode=\"2\"", scene);
            }
        }

        [Fact]
        public void MeshesWithoutMaterialsConvertBackToAModel()
        {
            ISceneView grid = new SceneView();
            // The mock gives two meshes, and after the round trip each is expected to come back
            // with code 0.
            ModelView.ModelToView(SceneModel.GetMock(2, 0), grid);

            ISceneModel model = ModelView.ViewToModel(grid);
            Assert.Equal(2, model.Meshes.Count);
            Assert.All(model.Meshes, m => Assert.Equal(0, m.ReflectCode));
        }
    }
}
