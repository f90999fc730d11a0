/*
 * One tag of a recipe's tag group from the config.
 */

namespace QUARENEX.Business
{
    public class TagGroupConfig
    {
        public int TagGroupConfigId { get; set; }
        public int TagGroup { get; set; }
        public int TagId { get; set; }
    }
}
