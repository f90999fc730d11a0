/*
 * The player's counters and one-off flags (cheat use, quiz wins, cooks, Facebook).
 */

namespace QUARENEX.Business
{
    public class UserStats
    {
        public int UserStatsId { get; set; }
        public bool UsedCheat { get; set; }
        public int WinFoodQuizCount { get; set; }
        public int UseMagicPowderCount { get; set; }
        public int CookCount { get; set; }
        public int ShinyCookCount { get; set; }
        public int LevelDishCount { get; set; }
        public bool FacebookButtonShown { get; set; }
        public bool FacebookShared { get; set; }
    }
}
