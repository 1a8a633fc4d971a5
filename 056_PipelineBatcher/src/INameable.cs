/*
 * Contract for types that expose a name and a fresh-instance factory property.
 */
namespace PipelineBatcher
{
    public interface INameable<T>
    {
        string Name { get; }
        T Construct { get; }
    }
}
