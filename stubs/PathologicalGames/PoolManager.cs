/*
 * Stands in for PoolManager's registry of pools: every SpawnPool enters it by name when it wakes.
 */
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }
}
