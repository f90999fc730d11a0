/*
 * Stands in for the maker's older framework container; forwards to Melsatra.SC (one registry).
 */
namespace Pixio
{
    public static class SC
    {
        public static bool TryResolve<T>(out T service)
        {
            return Melsatra.SC.TryResolve(out service);
        }
    }
}
