/*
 * Whether the player owns one customization and has seen it, with its config row.
 */

namespace QUARENEX.Business
{
    public class UserCustomization : BaseBusinessObject
    {
        public int CustomizationId { get; set; }
        private bool _isUnlocked;
        public bool IsUnlocked { get { return _isUnlocked; } set { SetProperty(ref _isUnlocked, value); } }
        private bool _isNew;
        public bool IsNew { get { return _isNew; } set { SetProperty(ref _isNew, value); } }
        public Customization Customization { get; set; }
    }
}
