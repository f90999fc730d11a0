/*
 * The state of one tutorial (None, Started, Finished) and the tutorial it waits for.
 */

namespace QUARENEX.Business
{
    public class UserTutorial : BaseBusinessObject
    {
        public int UserTutorialId { get; set; }
        public string TutorialName { get; set; }
        public string RequireTutorialName { get; set; }
        private string _actionType;
        public string ActionType { get { return _actionType; } set { SetProperty(ref _actionType, value); } }
        public bool Recorded { get; set; }
    }
}
