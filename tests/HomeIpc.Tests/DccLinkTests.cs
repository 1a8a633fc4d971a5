/*
 * Starts a DCC host process on a two-mesh scene and drives it through DccComms by the host's id.
 * Synchronous calls return the interpreter's values, while CallAsync only changes the scene file
 * later, so that result is polled.
 */
using Xunit;

namespace DccLink.Tests
{
    public class DccLinkTests
    {
        [Fact]
        public void CallsRunInTheDccInterpreterAndAsyncCallsRunWhenIdle()
        {
            using (DccHostRun host = new DccHostRun(
                "<Scene><Mesh name='|a|say \"hi\\' selected='0' collisionFilter='7' /><Mesh name='|a|c' selected='1' /></Scene>"))
            {
                DccComms.DccComms dcc = DccComms.DccComms.Get(host.Id);
                // a list argument whose name holds a quote and a backslash reaches the interpreter whole
                Assert.Equal(1, dcc.Call("HomeSelect", new object[] { new[] { "|a|say \"hi\\" } }));
                Assert.Equal("|a|say \"hi\\,7", dcc.Call("HIPC_EditCollisionFilterInfo_GetValues"));
                Assert.Equal(0, dcc.Call("HomeGetHostWindow"));

                // CallAsync returns before the command has run, so SceneHas polls the file instead
                // of the test reading it at once.
                dcc.CallAsync("HomeClearSelection");
                Assert.True(host.SceneHas("selected=\"0\" collisionFilter=\"7\""));
                Assert.DoesNotContain("selected=\"1\"", host.Scene());
            }
        }
    }
}
