/*
 * Stands in for sqlite-net's (SQLite4Unity3d) [Column]: names the column a property maps to.
 */
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public string Name { get; set; }

        public ColumnAttribute(string name)
        {
            Name = name;
        }
    }
}
