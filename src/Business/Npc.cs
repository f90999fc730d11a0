/*
 * An NPC from the config and the diner level that unlocks it.
 */

namespace QUARENEX.Business
{
    public class Npc
    {
        public int NpcId { get; set; }
        public int UnlockDinerLevel { get; set; }
    }
}
