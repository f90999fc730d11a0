/*
 * Whether a first-open stats key has been tracked.
 */

namespace QUARENEX.Business
{
    public class UserFirstOpen
    {
        public int UserFirstOpenId { get; set; }
        public string StatsType { get; set; }
        public bool Opened { get; set; }
    }
}
