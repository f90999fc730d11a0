/*
 * Whether the player owns one tool and has seen it, with its config row.
 */

namespace QUARENEX.Business
{
    public class UserTool : BaseBusinessObject
    {
        public int ToolId { get; set; }
        private bool _isUnlocked;
        public bool IsUnlocked { get { return _isUnlocked; } set { SetProperty(ref _isUnlocked, value); } }
        public int Level { get; set; }
        private bool _isNew;
        public bool IsNew { get { return _isNew; } set { SetProperty(ref _isNew, value); } }
        public Tool Tool { get; set; }
    }
}
