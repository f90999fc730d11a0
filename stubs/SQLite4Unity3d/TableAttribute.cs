/*
 * Stands in for sqlite-net's (SQLite4Unity3d) [Table]: names the table a row class maps to.
 */
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name { get; set; }

        public TableAttribute(string name)
        {
            Name = name;
        }
    }
}
