/*
 * Stands in for the maker's older framework container; forwards to Melsatra.SC (one registry).
 */
namespace Pixio
{
    public static class SC
    {
        public static void RegisterSingleton<T>(T service)
        {
            Melsatra.SC.RegisterSingleton(service);
        }

        public static T Resolve<T>()
        {
            return Melsatra.SC.Resolve<T>();
        }

        public static bool TryResolve<T>(out T service)
        {
            return Melsatra.SC.TryResolve(out service);
        }

        public static void Clear()
        {
            Melsatra.SC.Clear();
        }
    }
}
