/*
 * What one cook spot is doing: its tool, ingredients, action and remaining time, with the tool and
 * spot config rows and the gem price to finish now.
 */

namespace QUARENEX.Business
{
    public class UserCookSpot : BaseBusinessObject
    {
        public int Spot { get; set; }
        public int ToolId { get; set; }
        public int Ingredient1Id { get; set; }
        public int Ingredient2Id { get; set; }
        public string ActionType { get; set; }
        private int _remainTime;
        public int RemainTime { get { return _remainTime; } set { SetProperty(ref _remainTime, value); } }
        public bool WithMagicPowder { get; set; }
        private Tool _tool;
        public Tool Tool { get { return _tool; } set { SetProperty(ref _tool, value); } }
        public CookSpot CookSpot { get; set; }
        public int RushGem { get; set; }
    }
}
