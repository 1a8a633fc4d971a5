// Stand-in for the outside Belravel.Atf framework: the interface of property editors that take
// parameters from a schema annotation. Written from this project's callers.
namespace Belravel.Atf
{
    /// <summary>
    /// An editor that is handed the parameters written after its name in the annotation.
    /// </summary>
    public interface IAnnotatedParams
    {
        /// <summary>
        /// Takes the annotation's parameters.
        /// </summary>
        void Initialize(string[] parameters);
    }
}
