/*
 * Declares a member-less marker attribute that can be applied only to properties.
 */
using System;

namespace QUARENEX.Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PreloadAttribute : Attribute
    {
    }
}
