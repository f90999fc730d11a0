/*
 * Stands in for Unity's UnityEngine.SceneManagement namespace, which the game only imports. A
 * namespace reaches another assembly only through a type, so this empty internal class carries it.
 */
namespace UnityEngine.SceneManagement
{
    internal static class NamespaceAnchor
    {
    }
}
