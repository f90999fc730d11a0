/*
 * The tool the player has put on one tool type's spot.
 */

namespace QUARENEX.Business
{
    public class UserToolSpot
    {
        public int UserToolSpotId { get; set; }
        public string ToolType { get; set; }
        public int ToolId { get; set; }
    }
}
