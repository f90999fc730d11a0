/*
 * Plays a timed serving cutscene in which a seated guest tastes the chef-challenge dishes, then
 * applies the challenge result. Init lines the overlay's table and guest up with their
 * counterparts on the map, then starts the ServeAnimation coroutine. That coroutine hides the HUD,
 * switches the map into the restaurant cutscene, shows a start banner, and runs a three-stage mask
 * reveal for each dish. It ends with a white-out whose callback runs Close, and skipping takes the
 * same path. All waits are WaitForSecondsRealtime and every tween uses SetUpdate(true), so the
 * sequence runs even when Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using QUARENEX.Business;
using DG.Tweening;

namespace QUARENEX.Views
{
	public class OldServeTransitionOverlayView : BasePanelView
	{
		/************************ variable ************************/
		public Text StartText;
		public Text CompleteText;
		public CanvasGroup RecipeContainer;
		public Image RecipeDish;
		public Image RecipeMask;
		public Image RecipeIcon;
		public Image RecipeMaskOutline;
		public Image RestaurantTable;
		public NpcAnimator NpcAnimator;
		public CanvasGroup RecipeBubble;
		public Text RecipeBubbleText;
		public CanvasGroup BottomContainer;
		
		private Camera _UICamera;
		private bool _inited;
		
		
		/************************ function ************************/
		public Camera UICamera
		{
			get
			{
				// The UI camera is looked up by tag on first use and cached, so later reads skip
				// the scene search.
				if (_UICamera == null)
				{
					_UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
				}
		
				return _UICamera;
			}
		}
		
		public void Init()
		{
			if (!_inited)
			{
				// Each point goes from world to viewport on the main camera, then back to world on
				// the UI camera, so the overlay sits over the same screen spot as the map object.
				// This runs only once because the -70 shift of the guest is relative and would add
				// up on each Init.
				var p = Camera.main.WorldToViewportPoint(ViewManager.MapView.RestaurantTable.transform.position);
				var wp = UICamera.ViewportToWorldPoint(p);
				RestaurantTable.transform.position = wp;
				
				p = Camera.main.WorldToViewportPoint(ViewManager.MapView.NpcChair.transform.position);
				wp = UICamera.ViewportToWorldPoint(p);
				NpcAnimator.transform.position = wp;
				
				var rt = NpcAnimator.GetComponent<RectTransform>();
				rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - 70);
				
				_inited = true;
			}
			
			// The table sprite is copied from the map on every Init, not only the first one.
			RestaurantTable.sprite = ViewManager.MapView.RestaurantTable.sprite;
			RestaurantTable.SetNativeSize();
			
			RecipeBubble.alpha = 0;
            
			RefreshLanguage();
			PlayServeAnimation();
		}
		
		public void PlayServeAnimation()
		{
			NpcAnimator.Init(1, "Sit", true);
			
			StartCoroutine(ServeAnimation());
		}
		
		private IEnumerator ServeAnimation()
		{
			ViewManager.HUDView.gameObject.SetActive(false);
			
			ViewManager.MapView.UpdateMap("Restaurant");
			ViewManager.MapView.EnterCutsceneAnimation("ChefChallenge");
			SoundManager.PlayMusic("BG_serving");
			
			BottomContainer.alpha = 0;
			StartText.gameObject.SetActive(false);
			CompleteText.gameObject.SetActive(false);
			
			RecipeContainer.alpha = 0;
		
			ViewManager.GameOverlayView.ShowFastWhiteOutOverlay();
			
			// This 2.1 second real-time wait covers the white-out before the start banner appears.
			yield return new WaitForSecondsRealtime(2.1f);
			
			SoundManager.Play("SFX_serve_start");
			
			StartText.gameObject.SetActive(true);
			
			StartText.transform.localScale = Vector3.one * 0.8f;
			StartText.transform.DOScale(1, .3f).SetEase(Ease.OutBack, 5).SetUpdate(true);
			
			yield return new WaitForSecondsRealtime(1.5f);
			
			StartText.gameObject.SetActive(false);
			
			yield return new WaitForSecondsRealtime(.5f);
			
			BottomContainer.alpha = 1;
			
			yield return new WaitForSecondsRealtime(1f);
			
			// Entries without a Recipe are skipped and at most three are shown. With no valid
			// entries the loop never runs and the completion banner follows.
			foreach(var userRecipe in UserService.UserChefChallengeRecipeList.Where(x => x.Recipe != null).Take(3))
			{
				RecipeBubble.alpha = 0;
				
				RecipeBubbleText.text = "Stunning [RECIPE_NAME]!".Replace("[RECIPE_NAME]", UserService.GetRecipeText("Name", userRecipe.RecipeId));

				// The mask starts visible with no sprite, covering the icon, and the outline stays
				// hidden until the first reveal stage.
				RecipeMask.gameObject.SetActive(true);
				RecipeMask.sprite = null;
				
				RecipeIcon.sprite = ViewManager.GetRecipeSprite(userRecipe.Recipe.Icon);
				RecipeIcon.SetNativeSize();
				
				RecipeMaskOutline.gameObject.SetActive(false);
				
				RecipeContainer.alpha = 0;
				// From(true) makes the tween start 15 units above the current anchor and slide
				// back down to it.
				RecipeContainer.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 15), .2f).SetEase(Ease.Linear).From(true).SetUpdate(true);
				RecipeContainer.DOFade(1, .25f).SetEase(Ease.OutQuad).SetUpdate(true);
			
				yield return new WaitForSecondsRealtime(.5f);
				
				NpcAnimator.PlayAnimation("Eat");
				
				yield return new WaitForSecondsRealtime(1.5f);
				
				SoundManager.Play("SFX_speech_bubble");
				RecipeBubble.DOFade(1, .3f).SetUpdate(true);

				// There are three 2 second stages: mask1 with its outline, then mask2 with its
				// outline, then the mask is hidden so the full icon shows. Each dish takes about
				// 0.5 + 1.5 + 6 + 1 = 9 seconds.
				for(int i=0; i<3; i++)
				{
					switch(i)
					{
					case 0:
						RecipeMask.sprite = ViewManager.UIAtlas.GetSprite("mask1");
						RecipeMaskOutline.gameObject.SetActive(true);
						RecipeMaskOutline.sprite = ViewManager.UIAtlas.GetSprite("mask1_outline");
						break;
					case 1:
						RecipeMask.sprite = ViewManager.UIAtlas.GetSprite("mask2");
						RecipeMaskOutline.sprite = ViewManager.UIAtlas.GetSprite("mask2_outline");
						break;
					case 2:
						RecipeMask.gameObject.SetActive(false);
						break;
					}
					
					
					yield return new WaitForSecondsRealtime(2f);
				}
				
				RecipeBubble.DOFade(0, .3f).SetUpdate(true);
				RecipeContainer.DOFade(0, .3f).SetUpdate(true);
				
				NpcAnimator.PlayAnimation("Sit");
				
				yield return new WaitForSecondsRealtime(1);
			}
            
			yield return new WaitForSecondsRealtime(.2f);
			
			NpcAnimator.PlayAnimation("FinishGreat");
			SoundManager.Play("SFX_serve_complete");
			
			CompleteText.gameObject.SetActive(true);
			
			CompleteText.transform.localScale = Vector3.one * 0.8f;
			CompleteText.transform.DOScale(1, .2f).SetEase(Ease.OutBack, 10).SetUpdate(true);
			
			yield return new WaitForSecondsRealtime(2.5f);
			
			CompleteText.gameObject.SetActive(false);
			
			yield return new WaitForSecondsRealtime(1);
			
			// Close runs in the white-out callback, so the swap back to the kitchen happens behind
			// the overlay.
			ViewManager.GameOverlayView.ShowWhiteOutOverlay(Close);
		}
		
		
		public override void Close()
		{
			ViewManager.HUDView.gameObject.SetActive(true);
			
			ViewManager.MapView.LeaveCutsceneAnimation();
			ViewManager.MapView.UpdateMap("Kitchen");
			
			base.Close();
			
			// The challenge is completed after base.Close, and ShowDinerLevelUp is read
			// afterwards, so a level-up caused by completing it opens its panel.
			UserService.CompleteChefChallenge();
			
			if(UserService.UserData.ShowDinerLevelUp)
			{
				ViewManager.DinerLevelUpPanelView.Show();
				ViewManager.DinerLevelUpPanelView.Init();
			}
		}
		
		public void OnSkipButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			// Skip is ignored until BottomContainer has been made visible, about 4 seconds in.
			// StopAllCoroutines halts the sequence so its own closing white-out never runs.
			if(BottomContainer.alpha == 1)
			{
				StopAllCoroutines();
            	ViewManager.GameOverlayView.ShowWhiteOutOverlay(Close);
			}
		}
		
	}
}
