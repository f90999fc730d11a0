/*
 * The customization worn or placed on one customization type's spot, with its config row (null
 * when empty).
 */

namespace QUARENEX.Business
{
    public class UserCustomizationSpot : BaseBusinessObject
    {
        public int UserCustomizationSpotId { get; set; }
        public string CustomizationType { get; set; }
        private int _customizationId;
        public int CustomizationId { get { return _customizationId; } set { SetProperty(ref _customizationId, value); } }
        public int RemainPetWaitTime { get; set; }
        public Customization Customization { get; set; }
    }
}
