/*
 * A recipe tag (region and others) from the config.
 */

namespace QUARENEX.Business
{
    public class Tag
    {
        public int TagId { get; set; }
        public string TagType { get; set; }
        public string Icon { get; set; }
    }
}
