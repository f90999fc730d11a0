/*
 * Stands in for the store's social (achievements) service: ready at once, and it counts how often
 * the achievements screen was asked for.
 */
namespace Stores
{
    public class SocialService
    {
        public bool Inited { get; private set; } = true;

        public int AchievementsShown { get; private set; }

        public void ShowAchievements()
        {
            AchievementsShown++;
        }
    }
}
