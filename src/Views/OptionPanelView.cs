/*
 * Drives the options menu and its cheat panel. Init resets the two-tap reset state, shows the
 * cheat grid only when the app config enables cheats, refreshes the cheat labels, and ties the
 * mail badge to two user-data flags through disposables. The navigation buttons do one of two
 * things: some open a panel on top of this menu, others fade through a black-out overlay, close
 * the menu and open their target inside the callback. Each cheat handler calls UpdateUsedCheat,
 * changes UserService data and saves it through the matching Dao. Close hides the animated
 * background that Init shows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Facebook.Unity;
using Melsatra;
using QUARENEX.Models;
using QUARENEX.Services;
using QUARENEX.Business;
using QUARENEX.Common;

namespace QUARENEX.Views
{
	public class OptionPanelView : BasePanelView
	{
		QUARENEXFacebookService _FacebookService;
		
		[Header("Cheat")]
		public GameObject CheatGrid;
		public Text CurrentLevelText;
		public Text CheatIAPText;
		public Text CheatForceShinyText;
		public Text CheatShowHintText;
		public Text CheatSkipVideoText;
		public Text ToggleEventIdText;
		public Text ResetText;
		public GameObject MailNotice;

		private int _resetCount;
		
		
		/// <summary>
		/// The service is resolved lazily from Melsatra.SC. If resolution fails it stays null and is
		/// tried again on the next read.
		/// </summary>
		protected QUARENEXFacebookService FacebookService
		{
			get
			{
				if (_FacebookService == null)
				{
					Melsatra.SC.TryResolve(out _FacebookService);
				}
				
				return _FacebookService;
			}
		}
		
		
		public void Init()
		{
			// Subscriptions from an earlier Init are disposed first, so reopening the menu does
			// not stack handlers.
			ClearDisposables();
			
			ViewManager.ShowAnimatedBackground("Blue", 2);
			
			// The two-tap reset state starts over each time the menu opens.
			_resetCount = 0;
			ResetText.text = "Reset Game!";
			
			InvokeCommitDatabase();
		
			CheatGrid.SetActive(ProjectApplicationDetails.CurrentDetails.EnableCheat);
			
			RefreshCurrentDinerLevelText();
			RefreshCheatIAPText();
			RefreshCheatForceShinyText();
			RefreshCheatShowHintText();

			// Both the refund flag and the server-mail flag update the same badge, and each
			// subscription is kept as a disposable so it is released by ClearDisposables.
			AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, 
			                                                 () => UserService.UserData.HasUserRefund, 
			                                                 UpdateMailNotice));
			UpdateMailNotice();

			AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData,
			                                                 () => UserService.UserData.HasServerMail,
			                                                 UpdateMailNotice)); 
			UpdateMailNotice();

			// The layout group is moved back to y = 0, so the list opens scrolled to the top.
			var rt = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0);

			RefreshLanguage();
		}

		public void UpdateMailNotice()
		{
			MailNotice.SetActive(UserService.UserData.HasUserRefund || UserService.UserData.HasServerMail);
		}
		
		public void OnStoreProductButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_store");
			
			// Closing the menu and opening the store happen inside the overlay callback, so the
			// swap is hidden behind black.
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
				Close();
				
				ViewManager.StoreProductPanelView.Init("Store");
				ViewManager.StoreProductPanelView.Show();
			});
		}
		
		public void OnCookbookButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_recipe");
			
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
				Close();
				
				ViewManager.RecipeIndexPanelView.Show();
				ViewManager.RecipeIndexPanelView.Init();
				ViewManager.HUDView.ToggleMenu("Cook");
			});
			
		}
		
		public void OnProfileButtonClick()
		{
			SoundManager.PlayButtonGeneral();
		
			UserService.TrackFirstOpenStats("firstopen_option_profile");
			
			// Profile, mail, settings and what's-new open over the menu without closing it.
			ViewManager.ProfilePanelView.Show();
			ViewManager.ProfilePanelView.Init();
		}
		
		public void OnIngredientButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_ingredient");
			
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
				Close();
				
				ViewManager.HUDView.ToggleMenu("None");
				
				ViewManager.IngredientPanelView.Show();
				ViewManager.IngredientPanelView.Init();
			});
		}
		
		public void OnToolButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_tool");
			
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(() => {
				Close();
				
				ViewManager.HUDView.ShowToolPanel();
			});
		}
		
		public void OnServeMailButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_mailbox");
			
			ViewManager.ServerMailPanelView.Show();
			ViewManager.ServerMailPanelView.Init();
		}

		public void OnSettingButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_setting");
			
			ViewManager.SettingPanelView.Show();
			ViewManager.SettingPanelView.Init();
		}
		
		public void OnWhatsNewButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.TrackFirstOpenStats("firstopen_option_whatsnew");

			ViewManager.WhatsNewPanelView.Show();
			ViewManager.WhatsNewPanelView.Init();
		}
		
		public void OnLeaderboardButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
		}
		
		
		#region cheat
		
		public void OnEarnCoinButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			UserService.EarnCoin(50000);
		}
		
		public void OnEarnGemButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			UserService.EarnGem(10000);
		}
		
		public void OnEarnCashButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			UserService.EarnCash(10000);
		}
		
		public void OnEarnSpecialButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			UserService.EarnMagicPowder(5);
		}
		
		public void OnResetCurrencyButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			// All four currencies are zeroed on the object directly, so the change is persisted
			// only by the Save that follows.
			UserService.UserData.UserCoin = 0;
			UserService.UserData.UserGem = 0;
			UserService.UserData.UserCash = 0;
			UserService.UserData.UserMagicPowder = 0;
			UserDataDao.Save(UserService.UserData);
		}
		
		public void OnToggleEventIdButtonClick()
		{
			UserService.UpdateUsedCheat();
			UserService.ToggleCheatTriggerEventId();
			
			RefreshToggleEventIdText();
		}
		
		public void RefreshToggleEventIdText()
		{
			ToggleEventIdText.text = "Toggle Event Current: " + UserService.CheatTriggerEventId;
		}
		
		public void OnTriggerEventButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			
			var triggerEvent = UserService.GetTriggerEvent(UserService.CheatTriggerEventId);
			
			// Only events that CanTriggerEvent accepts are started. The map to load is the MapType
			// of the event's "Intro" scene, and First throws if the list has none.
			if(UserService.CanTriggerEvent(triggerEvent))
			{
				Close();
				
				Debug.Log("trigger event " + UserService.CheatTriggerEventId);
				
				var triggerEventSceneList = UserService.GetTriggerEventSceneList(triggerEvent.TriggerEventId);
				
				ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() => {
					ViewManager.TriggerEventPanelView.Show();
					ViewManager.TriggerEventPanelView.Init(triggerEvent);
				}, triggerEventSceneList.First(x => x.SceneType == "Intro").MapType);
			}
			else
			{
				Debug.Log("can not trigger event " + UserService.CheatTriggerEventId + " for input type " + triggerEvent.InputType + " " + triggerEvent.InputAmount);
			}
		}
		
		public void OnTriggerFoodQuizButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			
			// NPC 1 is forced with zero remaining time so a food quiz can start at once, and the
			// state is saved before the check.
			UserService.UserData.CurrentNpcId = 1;
			UserService.UserData.CurrentNpc = UserService.GetNpc(UserService.UserData.CurrentNpcId);
			UserService.UserData.NpcAppearRemainTime = 0;
            
			UserDataDao.Save(UserService.UserData);

			if(UserService.CanStartFoodQuiz())
			{
				Close();
				
				ViewManager.FoodQuizPanelView.Show();
				ViewManager.FoodQuizPanelView.Init(1);
			}
			else
			{
				Debug.LogWarning("no record found in FoodQuizConfig after missing the chance to trigger npc event/no npc event at current diner level " + UserService.UserData.DinerLevel);
			}
		}
		
		public void OnShowNpcButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			UserService.UpdateUsedCheat();
			
			UserService.UserData.CurrentNpc = UserService.GetRandomNpc();
			// If GetRandomNpc returns null, the stored id falls back to 0.
			UserService.UserData.CurrentNpcId = UserService.UserData.CurrentNpc != null ? UserService.UserData.CurrentNpc.NpcId : 0;
			UserService.UserData.NpcAppearRemainTime = 0;
			
			UserDataDao.Save(UserService.UserData);
		}
		
		public void OnAddIngredientButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			foreach(var ing in UserService.UserIngredientList)
			{
				// Only ingredients already unlocked at the current diner level gain one unit.
				if(ing.Ingredient.UnlockDinerLevel <= UserService.UserData.DinerLevel)
				{
					ing.Quantity++;
					
					UserIngredientDao.Save(ing);
				}
			}
		}
		
		public void OnForceNextDinerLevelButtonClick()
		{
			// Nothing happens when there is no next diner level.
			if(UserService.UserData.NextDinerLevel == null)
			{
				return;
			}
			
			UserService.UpdateUsedCheat();
			
			var userData = UserService.UserData;
			UserService.DinerLevelUp();
			
			// ShowDinerLevelUp is cleared so no level-up panel appears for this cheat.
			userData.ShowDinerLevelUp = false;
			
			UserDataDao.Save(userData);
			
			foreach(var usg in UserService.UserShopGachaDict.Values)
			{
				UserService.ResetShopGachaEnergy(usg);
			}
			
			// Up to level 4, recipes that become reachable are unlocked and, if unrated, set to
			// rating 1. For example, reaching level 3 turns a locked rating-0 recipe with
			// UnlockDinerLevel 3 into rating 1, with FV set to that rating's RequireFV.
			if(userData.DinerLevel <= 4)
			{
				foreach(var ur in UserService.UserRecipeDict.Values.Where(x => x.Recipe.UnlockDinerLevel <= userData.DinerLevel && !x.IsUnlocked))
				{
					ur.ShowHint = true;
					ur.IsUnlocked = true;
					
					if(ur.Rating < 1)
					{
						ur.Rating++;
						ur.FV = UserService.GetRecipeRating(ur.Rating).RequireFV;
						ur.CurrentRecipeRating = UserService.GetRecipeRating(ur.Rating);
						ur.NextRecipeRating = UserService.GetRecipeRating(ur.Rating + 1);
						
						UserRecipeDao.Save(ur);
					}
				}
			}
			
			// Reaching level 5 unlocks customization 1701 and equips it.
			if(userData.DinerLevel == 5)
			{
				var uc = UserService.GetUserCustomization(1701);
				UserService.UnlockUserCustomization(uc);
				UserService.AssignUserCustomization(uc);
			}
			
			RefreshCurrentDinerLevelText();
			
			ViewManager.HUDView.RefreshNewUpgradeNotice();
			ViewManager.HUDView.RefreshNewCustomizationNotice();
		}

		public void OnNextDinerLevelButtonClick()
		{
			if(UserService.UserData.NextDinerLevel == null)
			{
				return;
			}
			
			UserService.UpdateUsedCheat();
			
			// This reuses the force path, then sets ShowDinerLevelUp again and opens the panel
			// that the force path suppresses.
			OnForceNextDinerLevelButtonClick();
			
			Close();
			
			UserService.UserData.ShowDinerLevelUp = true;
			UserDataDao.Save(UserService.UserData);
			
			ViewManager.DinerLevelUpPanelView.Show();
			ViewManager.DinerLevelUpPanelView.Init();
		}
		
		public void OnCompleteChefChallengeButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			foreach(var ucr in UserService.UserChefChallengeRecipeList)
			{
				if(ucr.ChefChallengeRecipe != null)
				{
					// Each challenge slot that has a ChefChallengeRecipe gets a random recipe
					// unlocked at the current level, ordered by SecureRandom, and is marked
					// completed. The scene then switches to Kitchen and plays the chef-challenge
					// transition.
					ucr.Recipe = UserService.RecipeDict.Values.Where(x => x.UnlockDinerLevel <= UserService.UserData.DinerLevel).OrderBy(x => SecureRandom.value).First();
					ucr.RecipeId = ucr.Recipe.RecipeId;
					ucr.Completed = true;
					
					UserChefChallengeRecipeDao.Save(ucr);
				}
			}
			
			ViewManager.GameOverlayView.ShowSwitchSceneOverlay(() => {
				Close();
				
				ViewManager.ChefChallengeTransitionOverlayView.Show();
				ViewManager.ChefChallengeTransitionOverlayView.Init();
			}, "Kitchen", false);
		}
		
		public void RefreshCurrentDinerLevelText()
		{
			CurrentLevelText.text = "Diner Level +1(No Panel)\r\nNow: Lv " + UserService.UserData.DinerLevel;
		}
		
		public void OnAllRecipeRatingUpButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			// Each tap raises every reachable recipe by one rating, up to 5. For example, rating 2
			// becomes 3, with FV set to rating 3's RequireFV and NextRecipeRating set to rating 4.
			foreach(var ur in UserService.UserRecipeDict.Values.Where(x => x.Recipe.UnlockDinerLevel <= UserService.UserData.DinerLevel))
			{
				if(!ur.IsUnlocked)
				{
					ur.ShowHint = true;
					ur.IsUnlocked = true;
				}
				
				if(ur.Rating < 5)
				{
					ur.Rating++;
					ur.FV = UserService.GetRecipeRating(ur.Rating).RequireFV;
					ur.CurrentRecipeRating = UserService.GetRecipeRating(ur.Rating);
					ur.NextRecipeRating = UserService.GetRecipeRating(ur.Rating + 1);
					
					UserRecipeDao.Save(ur);
				}
			}
		}
		
		public void OnResetFoodButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			foreach(var sui in UserService.UserIngredientList)
			{
				sui.Quantity = 0;
				
				UserIngredientDao.Save(sui);
			}
		}
		
		public void OnRefreshShopButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			UserService.RefreshShop();
		}
		
		public void OnSkipStarterPackButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			UserService.TimeoutUserStarterPack(false);
		}
		
		public void OnUnlockAllCustomizationButtonClick()
		{
			UserService.UpdateUsedCheat();
			
			foreach(var uc in UserService.UserCustomizationDict.Values)
			{
				if(!uc.IsUnlocked && uc.Customization.UnlockDinerLevel <= UserService.UserData.DinerLevel)
				{
					UserService.UnlockUserCustomization(uc);
					
					// IsNew is cleared so cheat unlocks do not raise the new-customization badge.
					uc.IsNew = false;
					
					UserCustomizationDao.Save(uc);
				}
			}
			
			ViewManager.HUDView.RefreshNewCustomizationNotice();
		}
		
		public void OnCheatIAPButtonClick()
		{
			UserService.UpdateUsedCheat();
            
			UserService.ToggleCheatBuyIAP();
			
			RefreshCheatIAPText();
		}
		
		public void RefreshCheatIAPText()
		{
			CheatIAPText.text = UserService.CheatBuyIAP ? "Cheat buy IAP: on" : "Cheat buy IAP: off";
		}
		
		public void OnCheatSkipVideoButtonClick()
		{
			UserService.UpdateUsedCheat();
            
			UserService.ToggleCheatSkipVideo();
			
			RefreshCheatSkipVideoText();
		}
		
		public void RefreshCheatSkipVideoText()
		{
			CheatSkipVideoText.text = UserService.CheatSkipVideo ? "Skip Video: on" : "Skip Video: off";
		}
		
		public void OnCheatForceShinyButtonClick()
		{
			UserService.UpdateUsedCheat();
            
			UserService.ToggleCheatForceShiny();
			
			RefreshCheatForceShinyText();
		}
		
		public void RefreshCheatForceShinyText()
		{
			CheatForceShinyText.text = UserService.CheatForceShiny ? "Force Shiny: on" : "Force Shiny: off";
		}
		
		
		public void OnCheatShowHintButtonClick()
		{
			UserService.UpdateUsedCheat();
            
			UserService.ToggleCheatShowHint();
			
			RefreshCheatShowHintText();
		}
		
		public void RefreshCheatShowHintText()
		{
			CheatShowHintText.text = UserService.CheatShowHint ? "Recipe show hint: on" : "Recipe show hint: off";
		}
		
		public void OnFacebookShareButtonClick()
		{
			Debug.Log("cheat facebook share!");
			
			// When logged in the post is shared, otherwise a login is started. Either callback
			// closes the menu and grants the configured FacebookShareGem amount only on success.
			if(FacebookService != null && FacebookService.IsLoggedIn)
			{
				FacebookService.SharePost("http://www.studio.example/game/quarenex/share.html", posted => {
					if(posted)
					{
						Close();
						
						UserService.UpdateFacebookShared();
						
						UserService.EarnGem((int)UserService.GetGeneralConfig("FacebookShareGem"));
					
						ViewManager.EarnPanelView.Show();
						ViewManager.EarnPanelView.Init("Gem", (int)UserService.GetGeneralConfig("FacebookShareGem"));
					}
				});
			}
			else
			{
				FacebookService.Login(loggedIn => {
					if(loggedIn)
					{
						Close();
						
						UserService.UpdateFacebookShared();
						
						UserService.EarnGem((int)UserService.GetGeneralConfig("FacebookShareGem"));
					
						ViewManager.EarnPanelView.Show();
						ViewManager.EarnPanelView.Init("Gem", (int)UserService.GetGeneralConfig("FacebookShareGem"));
					}
				});
			}
		}
		
		public void OnResetButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			
			// The first tap only changes the label. The second tap, in the same opening of the
			// menu, calls ResetGame on the ProjectRoot object.
			if(_resetCount == 0)
			{
				_resetCount++;
				ResetText.text = "Tap again to Reset!";
				return;
			}
			
			var go = GameObject.Find("ProjectRoot");
			go.GetComponent<ProjectRoot>().ResetGame();
		}
		
		#endregion
		
		public override void Close()
		{
			ViewManager.HideAnimatedBackground();
			
			base.Close();
		}
	}
}
