/*
 * Contract that a provider loaded by SourceControlManager must implement. Each operation takes any
 * number of paths through params and reports its outcome as a SourceControlResult.
 */
namespace Home.SCM
{
    public interface ISourceControlProvider
    {
        SourceControlResult Sync(params string[] paths);
        SourceControlResult Submit(string submitDescription, params string[] paths);
        SourceControlResult CheckOut(params string[] paths);
        SourceControlResult CheckOut(bool exclusiveMode, params string[] paths);
        SourceControlResult Status(params string[] paths);
        SourceControlResult Revert(params string[] paths);
        SourceControlResult Revert(bool onlyUnchanged, params string[] paths);
        SourceControlResult Add(params string[] paths);
        SourceControlResult Delete(params string[] paths);
    }
}
