/*
 * The once-a-second game clock. Each full second of game time it calls UserService.UpdateSecond,
 * which ticks the game's countdowns, and then runs the update job each game object registered
 * through AddUpdateJob. A view's Dispose clears its object's job through ClearUpdateJob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Managers
{
    public class UpdateManager : MonoBehaviour
    {
        private readonly Dictionary<GameObject, Action> _updateJobs = new Dictionary<GameObject, Action>();
        private float _elapsed;

        public void AddUpdateJob(GameObject owner, Action job)
        {
            _updateJobs[owner] = job;
        }

        public void ClearUpdateJob(GameObject owner)
        {
            _updateJobs.Remove(owner);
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
                // A job may register or clear jobs, so it runs over a copy.
                foreach (var job in _updateJobs.Values.ToList())
                {
                    job();
                }
            }
        }
    }
}
