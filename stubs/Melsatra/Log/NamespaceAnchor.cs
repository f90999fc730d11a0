/*
 * Stands in for the maker's logging namespace, which the game only imports. A namespace reaches
 * another assembly only through a type, so this empty internal class carries it.
 */
namespace Melsatra.Log
{
    internal static class NamespaceAnchor
    {
    }
}
