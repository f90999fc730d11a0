/*
 * Stands in for UnityEngine.Application: the persistent data folder (set by the host), the system
 * language (English unless the host sets another), and OpenURL and Quit, which print what they did
 * to standard output.
 */
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.GetFullPath("save");

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static bool isEditor
        {
            get { return false; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
        }
    }

    public enum SystemLanguage
    {
        ChineseSimplified,
        ChineseTraditional,
        English,
        French,
        Japanese,
        Korean
    }
}
