/*
 * Stands in for the maker's backend client models, a namespace the game only imports. A namespace
 * reaches another assembly only through a type, so this empty internal class carries it.
 */
namespace MelsatraBackend.Models
{
    internal static class NamespaceAnchor
    {
    }
}
