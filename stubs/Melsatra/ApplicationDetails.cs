/*
 * Stands in for the maker's framework application settings: the current application's name, skin,
 * version and cheat switch. The project derives its own details from it.
 */
namespace Melsatra
{
    public class ApplicationDetails
    {
        public class PlatformInfo
        {
            public string ApplicationName { get; set; }
        }

        public static ApplicationDetails CurrentDetails { get; set; }

        public PlatformInfo IosInfo { get; set; } = new PlatformInfo();

        public string SkinName { get; set; }

        public string ApplicationVersion { get; set; }

        public bool EnableCheat { get; set; }
    }
}
