/*
 * Base for every screen and list row: it looks up shared services through SC when first needed and
 * keeps a list of subscriptions to release together. Subclasses register each subscription with
 * AddDisposable. ClearDisposables or Dispose then releases them all, and Dispose also clears any
 * update job registered for this game object. Each service property caches only a non-null result,
 * so the lookup is repeated on later reads until it succeeds.
 */
using QUARENEX.BackendScript.Database;
using QUARENEX.Configuration;
using QUARENEX.Gateways;
using QUARENEX.Gateways.YoungNuts;
using QUARENEX.Managers;
using QUARENEX.Services;
using Pixio;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QUARENEX.Views
{
    public abstract class BaseView : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Resolved on first read and cached; the lookup runs again on every read while the cached
        /// value is null.
        /// </summary>
        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    SC.TryResolve<UserService>(out _UserService);
                }
                return _UserService;
            }
        }

        private ViewManager _ViewManager;
        public ViewManager ViewManager
        {
            get
            {
                if (_ViewManager == null)
                {
                    SC.TryResolve<ViewManager>(out _ViewManager);
                }
                return _ViewManager;
            }
        }

        private SoundManager _SoundManager;
        public SoundManager SoundManager
        {
            get
            {
                if (_SoundManager == null)
                {
                    SC.TryResolve<SoundManager>(out _SoundManager);
                }
                return _SoundManager;
            }
        }
        private UpdateManager _UpdateManager;
        public UpdateManager UpdateManager
        {
            get
            {
                if (_UpdateManager == null)
                {
                    SC.TryResolve<UpdateManager>(out _UpdateManager);
                }
                return _UpdateManager;
            }
        }
        protected List<IDisposable> _disposables = new List<IDisposable>();
        protected BaseView() { }

        /// <summary>
        /// Unity's Invoke finds CommitDatabase by its name as a string and runs it after 0.1
        /// seconds, so renaming that private method breaks this call.
        /// </summary>
        public void InvokeCommitDatabase()
        {
            Invoke("CommitDatabase", 0.1f);
        }

        private void CommitDatabase()
        {
            UserService.CommitDatabase();
        }

        /// <summary>
        /// Unity calls this when the object is destroyed, so subscriptions are released even if the
        /// screen never called ClearDisposables.
        /// </summary>
        private void OnDestroy()
        {
            Dispose();
        }

        protected void AddDisposable(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        /// <summary>
        /// Disposes the subscription before taking it out of the list; it is disposed even if it
        /// was never added.
        /// </summary>
        protected void RemoveDisposable(IDisposable disposable)
        {
            disposable.Dispose();
            _disposables.Remove(disposable);
        }

        public virtual void ClearDisposables()
        {
            foreach (IDisposable disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // UpdateManager may resolve to null, and the update job is cleared only when it
                // exists.
                if (UpdateManager != null)
                {
                    UpdateManager.ClearUpdateJob(gameObject);
                }
                foreach (IDisposable disposable in _disposables)
                {
                    disposable.Dispose();
                }
                _disposables.Clear();
            }
        }
    }
}
