/*
 * The chef standing in the kitchen map, spawned from the world pool by the map.
 */
using UnityEngine;

namespace QUARENEX.Views
{
    public class PlayerView : MonoBehaviour
    {
    }
}
