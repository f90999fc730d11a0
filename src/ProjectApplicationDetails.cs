/*
 * The game's application details: the framework's details plus the ad zone that rewarded videos
 * play in. CurrentDetails is the framework's current details object seen as this type, so both
 * names read the same object; the start-up code sets it.
 */
using Melsatra;

namespace QUARENEX
{
    public class ProjectApplicationDetails : ApplicationDetails
    {
        public static new ProjectApplicationDetails CurrentDetails
        {
            get { return ApplicationDetails.CurrentDetails as ProjectApplicationDetails; }
            set { ApplicationDetails.CurrentDetails = value; }
        }

        public string DefaultAdZoneKey { get; set; }
    }
}
