/*
 * Full-screen covers for screen changes. Each transition raises TransitionOverlay (while it is up
 * the back key is ignored) with its own cover, waits in real time until the screen is covered,
 * runs the caller's callback behind the cover, waits again and lowers the cover. The scene switch
 * also switches the map before its callback; the collect cover ends by releasing the blocker that
 * the cook spot raised for its collect animation. The blocker and the tag tooltip stay up until
 * HideOverlay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class GameOverlayView : BaseUIView
    {
        public GameObject TransitionOverlay;
        public GameObject BlackOutCover;
        public GameObject WhiteOutCover;
        public GameObject SwitchSceneCover;
        public GameObject CollectRecipeCover;
        public GameObject Blocker;
        public GameObject TagInfoOverlay;
        public Text TagInfoTitleText;
        public Text TagInfoSubtitleText;

        /// <summary>
        /// Transitions may overlap, so TransitionOverlay is lowered only when the last one ends.
        /// </summary>
        private int _transitionCount;

        public void Init()
        {
            TransitionOverlay.SetActive(false);
            BlackOutCover.SetActive(false);
            WhiteOutCover.SetActive(false);
            SwitchSceneCover.SetActive(false);
            CollectRecipeCover.SetActive(false);
            HideOverlay();
        }

        public void ShowBlocker()
        {
            Blocker.SetActive(true);
        }

        public void HideOverlay()
        {
            Blocker.SetActive(false);
            TagInfoOverlay.SetActive(false);
        }

        public void ShowFastBlackOutOverlay(Action callback)
        {
            StartCoroutine(Transition(BlackOutCover, 0.2f, callback, 0.2f));
        }

        public void ShowWhiteOutOverlay(Action callback)
        {
            StartCoroutine(Transition(WhiteOutCover, 0.5f, callback, 0.5f));
        }

        /// <summary>
        /// Starts fully white and clears over two seconds, revealing what the caller set up just
        /// before.
        /// </summary>
        public void ShowFastWhiteOutOverlay()
        {
            StartCoroutine(Transition(WhiteOutCover, 0f, null, 2f));
        }

        /// <summary>
        /// No caller pins what the flag means; every switch here shows the same cover.
        /// </summary>
        public void ShowSwitchSceneOverlay(Action callback, string mapType, bool flag = true)
        {
            StartCoroutine(Transition(SwitchSceneCover, 0.5f, () =>
            {
                ViewManager.MapView.UpdateMap(mapType);
                callback();
            }, 0.5f));
        }

        public void ShowCollectRecipeOverlay(Action callback)
        {
            StartCoroutine(Transition(CollectRecipeCover, 0.5f, () =>
            {
                callback();
                HideOverlay();
            }, 0.5f));
        }

        public void ShowTagInfoOverlay(Vector3 worldPosition, string title, string subtitle)
        {
            TagInfoOverlay.transform.position = worldPosition;
            TagInfoTitleText.text = title;
            TagInfoSubtitleText.text = subtitle;
            TagInfoOverlay.SetActive(true);
        }

        private IEnumerator Transition(GameObject cover, float coverTime, Action callback, float revealTime)
        {
            _transitionCount++;
            TransitionOverlay.SetActive(true);
            cover.SetActive(true);
            yield return new WaitForSecondsRealtime(coverTime);

            if (callback != null)
            {
                callback();
            }

            yield return new WaitForSecondsRealtime(revealTime);
            cover.SetActive(false);
            _transitionCount--;
            TransitionOverlay.SetActive(_transitionCount > 0);
        }
    }
}
