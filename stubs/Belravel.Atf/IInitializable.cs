// Stand-in for the outside Belravel.Atf framework: IInitializable, run on each composed component once
// composition is done. Written from this project's callers.
namespace Belravel.Atf
{
    public interface IInitializable
    {
        void Initialize();
    }
}
