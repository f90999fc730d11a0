/*
 * Stands in for sqlite-net's (SQLite4Unity3d) [AutoIncrement]: marks a primary key the database numbers itself.
 */
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}
