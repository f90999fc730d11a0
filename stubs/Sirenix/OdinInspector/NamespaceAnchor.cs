/*
 * Stands in for Odin Inspector's namespace, which the game only imports. A namespace reaches another
 * assembly only through a type, so this empty internal class carries it.
 */
namespace Sirenix.OdinInspector
{
    internal static class NamespaceAnchor
    {
    }
}
