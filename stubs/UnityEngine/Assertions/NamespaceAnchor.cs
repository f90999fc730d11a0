/*
 * Stands in for Unity's UnityEngine.Assertions namespace, which the game only imports. A namespace
 * reaches another assembly only through a type, so this empty internal class carries it.
 */
namespace UnityEngine.Assertions
{
    internal static class NamespaceAnchor
    {
    }
}
