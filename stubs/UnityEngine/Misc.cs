/*
 * Stands in for small UnityEngine pieces: SystemInfo (this machine), WWW.EscapeURL, the inspector
 * attributes SerializeField and Header, and TouchScreenKeyboardType.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get { return "Stand-in host"; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public class WWW
    {
        /// Form-encodes the text as Unity does (a space becomes "+").
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0,
        NamePhonePad = 6
    }
}
