/*
 * Stands in for sqlite-net's (SQLite4Unity3d) [Indexed]: marks an indexed column (no effect here).
 */
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedAttribute : Attribute
    {
    }
}
