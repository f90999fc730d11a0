/*
 * The once-a-second game clock. Each full second of game time it calls UserService.UpdateSecond,
 * which ticks the game's countdowns. No view registers an update job of its own in this build, so
 * ClearUpdateJob, which a view's Dispose calls, has nothing to clear.
 */
using QUARENEX.Services;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Managers
{
    public class UpdateManager : MonoBehaviour
    {
        private float _elapsed;

        public void ClearUpdateJob(GameObject owner)
        {
        }

        private void Update()
        {
            _elapsed += Time.deltaTime;
            while (_elapsed >= 1f)
            {
                _elapsed -= 1f;
                // Resolved on every tick, so a service registered or replaced later is used.
                var userService = SC.Resolve<UserService>();
                if (userService != null)
                {
                    userService.UpdateSecond();
                }
            }
        }
    }
}
