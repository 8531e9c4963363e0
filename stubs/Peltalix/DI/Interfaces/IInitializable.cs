// Replacement of the maker's Peltalix.DI.Interfaces: the container calls Initialize once, after injecting.
namespace Peltalix.DI.Interfaces
{
    public interface IInitializable
    {
        void Initialize();
    }
}
