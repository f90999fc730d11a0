/*
 * Stands in for the maker's framework marker that every database row class (Models/DB) carries.
 */
namespace Melsatra.Data
{
    public interface IDataAccessObject
    {
    }
}
