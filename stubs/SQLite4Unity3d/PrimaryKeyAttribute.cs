/*
 * Stands in for sqlite-net's (SQLite4Unity3d) [PrimaryKey]: marks the primary key property.
 */
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
