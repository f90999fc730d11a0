/*
 * Keeps the tutorial overlay in step with the player's tutorial records. Init subscribes to the
 * ActionType of every unfinished tutorial and builds the view for any that is already Started;
 * later changes arrive through OnActionTypeChanged. A Started tutorial loads its prefab by name
 * from Resources and stretches it over this transform. A Finished one destroys all children here,
 * not only its own.
 */
using UnityEngine;
using Melsatra;
using QUARENEX.Business;

namespace QUARENEX.Views
{
	public class TutorialListView : BaseUIView
	{
		public void Init()
		{
			Subscribe();
		}

		public void Subscribe()
		{
			// Finished tutorials are skipped, so they are never watched or rebuilt.
			foreach (var p in UserService.UserTutorialDict)
			{
				var userTutorial = p.Value;

				if (userTutorial.ActionType != "Finished")
				{
					// The tutorial itself is passed as the callback state, which is how
					// OnActionTypeChanged learns which tutorial changed.
					AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserTutorial, string>(userTutorial, () => userTutorial.ActionType, OnActionTypeChanged, userTutorial));

					if (userTutorial.ActionType == "Started")
					{
						UpdateTutorial(userTutorial);
					}
				}
			}
		}

		public void OnActionTypeChanged(object userTutorial)
		{
			UpdateTutorial(userTutorial as UserTutorial);
		}

		public void UpdateTutorial(UserTutorial userTutorial)
		{
			if(userTutorial.ActionType == "Finished")
			{
				foreach(Transform child in transform)
				{
					Destroy(child.gameObject);
				}
			}
			else if (userTutorial.ActionType == "Started")
			{
				// The prefab path is Views/UI/Tutorial/ followed by the tutorial name; a missing
				// prefab only logs a warning.
				var tutorialPrefab = Resources.Load("Views/UI/Tutorial/" + userTutorial.TutorialName) as GameObject;

                if (tutorialPrefab != null)
                {
					var go = Instantiate(tutorialPrefab);
					var rectTran = go.GetComponent<RectTransform>();
					rectTran.SetParent(transform);
					rectTran.anchoredPosition = Vector2.zero;
					rectTran.offsetMax = Vector2.zero;
					rectTran.offsetMin = Vector2.zero;
					go.transform.localScale = Vector3.one;
					go.GetComponent<TutorialView>().Init(userTutorial.TutorialName);
                }
				else
                {
					Debug.LogWarning("no prefab found for tutorial " + userTutorial.TutorialName);
                }
			}
		}
	}
}
