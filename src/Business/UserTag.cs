/*
 * How often the player matched one tag in food quizzes.
 */

namespace QUARENEX.Business
{
    public class UserTag
    {
        public int TagId { get; set; }
        public int MatchCount { get; set; }
    }
}
