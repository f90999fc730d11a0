/*
 * String constants for player spots, map types and cutscene types, so callers can pass names such
 * as MapType.Restaurant instead of literals; each value equals its constant's name.
 */
namespace QUARENEX.Views
{
    public class PlayerSpot
    {
        public const string KitchenStandSpot = "KitchenStandSpot";
        public const string CheckSpot1 = "CheckSpot1";
        public const string CheckSpot2 = "CheckSpot2";
        public const string CheckSpot3 = "CheckSpot3";
    }

    public class MapType
    {
        public const string Kitchen = "Kitchen";
        public const string Restaurant = "Restaurant";
    }

    public class CutsceneType
    {
        public const string TriggerEvent = "TriggerEvent";

        public const string FoodQuiz = "FoodQuiz";
        public const string ChefChallenge = "ChefChallenge";
    }
}
