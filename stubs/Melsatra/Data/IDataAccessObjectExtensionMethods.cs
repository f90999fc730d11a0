/*
 * Stands in for the maker's framework holder of the open game database that the DAOs read through.
 */
using SQLite4Unity3d;

namespace Melsatra.Data
{
    public static class IDataAccessObjectExtensionMethods
    {
        public static SQLiteConnection Connection { get; set; }
    }
}
