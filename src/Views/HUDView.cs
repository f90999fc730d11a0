/*
 * Drives the main heads-up display: it keeps the currency labels, diner level, notice badges,
 * starter pack button, NPC button and tutorial-gated containers in step with the user's data, and
 * routes button clicks to panels reached through ViewManager. Init wires everything once. It
 * resolves the tutorial records first, then caches the user data and subscribes handlers to its
 * properties, calling each handler straight away so the screen starts correct. It then builds the
 * buff and cook spot views, switches to the Kitchen menu and registers purchase callbacks.
 * ToggleMenu sets CurrentMenuType, which UpdateMenuTopContainer reads together with the
 * FinishShopDialog tutorial to decide whether the top bars show. Most clicks open a panel inside a
 * blackout overlay callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using DG.Tweening;
using Analytics;
using Melsatra;
using QUARENEX;
using QUARENEX.Client;
using QUARENEX.Hash;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
	/// <summary>
	/// Subscriptions created here are handed to AddDisposable from BaseUIView, and RefreshLanguage
	/// extends the base version.
	/// </summary>
	public class HUDView : BaseUIView
	{

		/// <summary>
		/// Resolved lazily from the service container on first access; if the lookup leaves the
		/// field null, the next access tries again.
		/// </summary>
		private AppsFlyerService _AppsFlyerService;
		public AppsFlyerService AppsFlyerService {
			get {
				if (_AppsFlyerService == null) {
					Melsatra.SC.TryResolve<AppsFlyerService>(out _AppsFlyerService);
				}
				return _AppsFlyerService;
			}
		}

		/// <summary>
		/// Resolved lazily like the AppsFlyer service; OnDinerLevelChanged reads IsLoggedIn through
		/// this property.
		/// </summary>
		private QUARENEXFacebookService _FacebookService;
		public QUARENEXFacebookService FacebookService {
			get {
				if (_FacebookService == null) {
					Melsatra.SC.TryResolve<QUARENEXFacebookService>(out _FacebookService);
				}
				return _FacebookService;
			}
		}

		/// <summary>
		/// Cached in Init; every property subscription in Init watches this instance and the
		/// starter pack below.
		/// </summary>
		private UserData _userData;
		private UserStarterPack _userStarterPack;
		private Camera _UICamera;

		[Header("Main HUD")]
		public GameObject CurrencyContainer;
		public Text CoinText;
		public Text GemText;
		public Text CashText;

		public GameObject MainMenuTopContainer;
		public GameObject AchievementNotice;
		public GameObject MailNotice;
		public GameObject NewUpgradeNotice;
		public GameObject NewToolNotice;
		public GameObject NewPlayerSkillNotice;
		public GameObject NewCustomizationNotice;

		public GameObject KitchenMenuContainer;
		public GameObject KitchenMenuTopContainer;
		public Button StarterPackButton;
		public Image StarterPackIcon;
		public Text StarterPackRemainTimeText;

		public Button FacebookConnectButton;

		public GameObject KitchenMenuBottomContainer;
		public Button MainChefChallengeButton;
		public Text DinerLevelText;
		public GameObject ChefChallengeProgressContainer;
		public Text ChefChallengeProgressText;
		public Button MainCookbookButton;
		public GameObject MainKitchenBottomFrame;
		public Button MainUpgradeButton;
		public Button MainShopButton;
		public GameObject ShopRefreshedBubble;
		public Button NpcButton;
		public Image NpcIcon;

		[Header("Bottom Sub Menu")]
		public GameObject UpgradeMenuContainer;
		public Button PlayerSkillButton;
		public Image PlayerSkillBg;
		public Button ToolButton;
		public Image ToolBg;
		public Button BoosterButton;
		public Image BoosterBg;

		public GameObject EditMenuContainer;
		public GameObject NewCustomizationNoticeContainer;
		public GameObject NewPlayerCustomizationNotice;
		public GameObject NewBackgroundNotice;
		public GameObject NewTableNotice;
		public GameObject NewDecoration1Notice;
		public GameObject NewDecoration2Notice;
		public GameObject NewDecoration3Notice;
		public GameObject NewDecoration4Notice;
		public GameObject NewWindowNotice;
		public GameObject NewPetNotice;

		[Header("Buff")]
		public LayoutGroup BuffElementGrid;
		public GameObject BuffElementPrefab;
		/// <summary>
		/// Filled in Init with one view per entry of UserBuffList, in the same order.
		/// </summary>
		public List<HUDBuffElementView> _buffElementList;

		[Header("Cook Spot")]
		public HorizontalLayoutGroup CookSpotPopoverGrid;
		public CanvasGroup CookSpotCanvasGroup;
		public GameObject CookSpotPopoverPrefab;
		/// <summary>
		/// Null until Init builds it, so OnDinerLevelChanged, OnCookSpotPopoverClick and
		/// RefreshLanguage need Init to have run first.
		/// </summary>
		private List<CookSpotPopoverView> _cookSpotPopoverList;

		/// <summary>
		/// These four tutorial records are assigned by UpdateTutorialBlock; UpdateMenuTopContainer
		/// reads FinishShopDialog from here.
		/// </summary>
		public UserTutorial PreShopDialog;
		public UserTutorial ShopKeeperDialog;
		public UserTutorial FinishShopDialog;
		public UserTutorial FinishDialog;


		/// <summary>
		/// Looked up once by the "UICamera" tag and then reused.
		/// </summary>
		public Camera UICamera {
			get {
				if (_UICamera == null) {
					_UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
				}
				return _UICamera;
			}
		}

		public void Init()
		{
			// Runs first so the four tutorial fields are set before anything reads them. Its
			// FinishShopDialog handler calls UpdateMenuTopContainer while CurrentMenuType is still
			// null, which hides the top bars until ToggleMenu("Kitchen") below sets the real
			// state.
			UpdateTutorialBlock();
			HideFacebookConnectButton();
			// Cached before the subscriptions, because each subscription and handler reads these
			// fields.
			_userData = UserService.UserData;
			_userStarterPack = UserService.UserStarterPack;
			// UI Labels
			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(
				this._userData, () => _userData.UserCoin, 
				this.OnUserCoinChanged
			));
			// Each subscription only fires on later changes, so the handler is also called once
			// here to show the current value straight away; the same pattern follows every
			// Subscribe below.
			OnUserCoinChanged();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(
				this._userData, () => _userData.UserGem, 
				this.OnUserGemChanged
			));
			OnUserGemChanged();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(
				this._userData, () => _userData.UserCash, 
				this.OnUserCashChanged
			));
			OnUserCashChanged();

			// UI Elements
			_buffElementList = UserService.UserBuffList
				.Select(x => {
					// Each buff gets its own prefab instance parented under the buff grid.
					return CreateBuffElementView(x);
				}).ToList();

			// Created in descending Spot order, so the layout group receives its children highest
			// spot first. For example, spots 1, 2, 3 are added as 3, 2, 1.
			_cookSpotPopoverList = UserService.UserCookSpotList
				.OrderByDescending(x => x.Spot)
				.Select(x => {
					return CreateCookSpotPopoverView(x);
				}).ToList();
			
			// Subscribed after the popover list exists, because OnDinerLevelChanged loops over it.
			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(
				this._userData, () => _userData.DinerLevel, 
				this.OnDinerLevelChanged
			));
			OnDinerLevelChanged();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, bool>(
				this._userData, () => _userData.HasAchievementReward, 
				this.OnHasAchievementRewardChanged
			));
			OnHasAchievementRewardChanged();

			// Both the server mail flag and the refund flag feed the same handler, so a change in
			// either one re-evaluates the single mail badge.
			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, bool>(
				this._userData, () => _userData.HasServerMail, 
				this.UpdateMailNotice
			));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, bool>(
				this._userData, () => _userData.HasUserRefund, 
				this.UpdateMailNotice
			));
			UpdateMailNotice();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, bool>(
				this._userData, () => _userData.ShowShopRefreshed, 
				this.OnShowShopRefreshedChanged
			));
			OnShowShopRefreshedChanged();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserData, Npc>(
				this._userData, () => _userData.CurrentNpc, 
				this.OnCurrentNpcUpdated
			));
			OnCurrentNpcUpdated();

			// Starter Pack
			AddDisposable(PropertyWeakSubscription.Subscribe<UserStarterPack, string>(
				this._userStarterPack, () => _userStarterPack.ActionType, 
				this.OnStarterPackActionTypeChanged
			));
			OnStarterPackActionTypeChanged();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserStarterPack, int>(
				this._userStarterPack, () => _userStarterPack.ActionRemainTime, 
				this.OnStarterPackActionRemainTimeChanged
			));
			OnStarterPackActionRemainTimeChanged();

			// The upgrade and customization badges have no subscription here; they only change
			// when other code calls these refresh methods again.
			RefreshNewUpgradeNotice();
			RefreshNewCustomizationNotice();
			UpdateChefChallengeProgress();

			// Force to the default menu
			ToggleMenu("Kitchen", true);

			// Init IAP Service and Listen to events
			this.InitIAPService();

			Debug.Log("unique identifier: " + SystemInfo.deviceUniqueIdentifier);
			// Projects the kitchen table's world position to viewport coordinates through the main
			// camera, then back to world space through the UI camera. vp.y is therefore the
			// table's height in the HUD's space.
			Vector3 vp = UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(ViewManager.MapView.KitchenTable.transform.position));
			// Only the y coordinate is replaced, so the containers keep their horizontal and depth
			// placement.
			NewCustomizationNoticeContainer.transform.position = new Vector3(NewCustomizationNoticeContainer.transform.position.x, vp.y, NewCustomizationNoticeContainer.transform.position.z);
			CookSpotPopoverGrid.transform.position = new Vector3(CookSpotPopoverGrid.transform.position.x, vp.y, CookSpotPopoverGrid.transform.position.z);
			RectTransform popoverGridRT = CookSpotPopoverGrid.GetComponent<RectTransform>();
			// After being aligned with the table, the popover grid is raised a further 110
			// anchored units above it.
			popoverGridRT.anchoredPosition = new Vector2(popoverGridRT.anchoredPosition.x, popoverGridRT.anchoredPosition.y + 110);

			// Runs last because it walks the cook spot popover list built above.
			RefreshLanguage();
		}

		public HUDBuffElementView CreateBuffElementView(UserBuff userBuff)
		{
			// The prefab must carry a HUDBuffElementView component, since GetComponent's result is
			// used without a check.
			GameObject thisObject = GameObject.Instantiate(BuffElementPrefab, BuffElementGrid.transform);
			HUDBuffElementView thisView = thisObject.GetComponent<HUDBuffElementView>();
			
			thisView.Init(userBuff);
			return thisView;
		}

		public CookSpotPopoverView CreateCookSpotPopoverView(UserCookSpot userCookSpot)
		{
			GameObject thisObject = GameObject.Instantiate(CookSpotPopoverPrefab, CookSpotPopoverGrid.transform);
			CookSpotPopoverView thisView = thisObject.GetComponent<CookSpotPopoverView>();
			
			thisView.Init(userCookSpot);
			return thisView;
		}

		/// <summary>
		/// Matches the popover by reference to the same UserCookSpot object. LINQ First throws
		/// InvalidOperationException if no popover was built for that spot.
		/// </summary>
		public void OnCookSpotPopoverClick(UserCookSpot userCookSpot, bool withMagicPowder = false)
		{
			_cookSpotPopoverList.First(x => x.UserCookSpot == userCookSpot).OnPopoverClick(withMagicPowder);
		}

		public void UpdateChefChallengeProgress()
		{
			// Completed entries are counted over the whole list, while the total counts only
			// entries with a recipe. For example, 5 entries with 4 recipes and 2 completed show
			// "2/4".
			int completedCount = UserService.UserChefChallengeRecipeList.Count(x => x.Completed);
			int recipeCount = UserService.UserChefChallengeRecipeList.Count(x => x.ChefChallengeRecipe != null);
			ChefChallengeProgressText.text = completedCount.ToString() + "/" + recipeCount.ToString();
		}

		public void OnUserCoinChanged()
		{
			// ShortenNumberText formats the value into the label; gem and cash below use the same
			// formatter.
			CoinText.text = Converters.ShortenNumberText(_userData.UserCoin);
		}

		public void OnUserGemChanged()
		{
			GemText.text = Converters.ShortenNumberText(_userData.UserGem);
		}

		public void OnUserCashChanged()
		{
			CashText.text = Converters.ShortenNumberText(_userData.UserCash);
		}

		public void OnDinerLevelChanged()
		{
			DinerLevelText.text = _userData.DinerLevel.ToString();
			// Each popover is told about the new level so it can update its own state.
			foreach (CookSpotPopoverView cookSpotPopoverView in _cookSpotPopoverList) {
				cookSpotPopoverView.OnDinerLevelChanged();
			}
			// A null NextDinerLevel means there is no further level, so the challenge progress
			// counter is hidden.
			if (_userData.NextDinerLevel != null) {
				ChefChallengeProgressContainer.SetActive(true);
				UpdateChefChallengeProgress();
			} else {
				ChefChallengeProgressContainer.SetActive(false);
			}
			// The connect button appears at diner level 2 only if it has never been shown and the
			// user is not logged in. UpdateFacebookButtonShown records the showing, so the button
			// is not offered again on later level changes.
			if (_userData.DinerLevel == 2 && !UserService.UserStats.FacebookButtonShown && !FacebookService.IsLoggedIn) {
				this.FacebookConnectButton.gameObject.SetActive(true);
				UserService.UpdateFacebookButtonShown();
			}
		}

		public void HideFacebookConnectButton()
		{
			this.FacebookConnectButton.gameObject.SetActive(false);
		}

		public void OnHasAchievementRewardChanged()
		{
			AchievementNotice.SetActive(_userData.HasAchievementReward);
		}

		public void UpdateMailNotice()
		{
			MailNotice.SetActive(_userData.HasUserRefund || _userData.HasServerMail);
		}

		public void RefreshNewUpgradeNotice()
		{
			NewToolNotice.SetActive(UserService.HasNewTool());
			NewPlayerSkillNotice.SetActive(UserService.HasNewPlayerSkill());
			// Reads the two child badges just set above, so this line must stay after them; the
			// parent badge is on when either child is.
			NewUpgradeNotice.SetActive(NewToolNotice.gameObject.activeSelf || NewPlayerSkillNotice.gameObject.activeSelf);
		}

		public void RefreshNewCustomizationNotice()
		{
			// The empty category string gives the overall customization badge, while each later
			// call checks one kitchen slot.
			NewCustomizationNotice.SetActive(UserService.HasNewCustomization(""));
			NewBackgroundNotice.SetActive(UserService.HasNewCustomization("KitchenBackground"));
			NewTableNotice.SetActive(UserService.HasNewCustomization("KitchenTable"));
			NewDecoration1Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration1"));
			NewDecoration2Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration2"));
			NewDecoration3Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration3"));
			NewDecoration4Notice.SetActive(UserService.HasNewCustomization("KitchenDecoration4"));
			NewWindowNotice.SetActive(UserService.HasNewCustomization("KitchenWindow"));
			NewPetNotice.SetActive(UserService.HasNewCustomization("KitchenPet"));
			// The single player badge is on when any of the head, body or hat slots has something
			// new.
			NewPlayerCustomizationNotice.SetActive(UserService.HasNewCustomization("PlayerHead") || UserService.HasNewCustomization("PlayerBody") || UserService.HasNewCustomization("PlayerHat"));
		}

		public void OnShowShopRefreshedChanged()
		{
			ShopRefreshedBubble.SetActive(_userData.ShowShopRefreshed);
		}

		public void OnCurrentNpcUpdated()
		{
			// The button is hidden whenever there is no current NPC.
			NpcButton.gameObject.SetActive(_userData.CurrentNpc != null);
			if (_userData.CurrentNpc != null) {
				// The sprite name is built from the NPC id, for example id 3 gives
				// "icon_task_npc_3".
				NpcIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_task_npc_" + _userData.CurrentNpc.NpcId);
				NpcIcon.SetNativeSize();
				// An NPC the user has not met yet also opens the intro panel, shown first and then
				// initialised with that id.
				if (!UserService.HasMetNpc(_userData.CurrentNpc.NpcId)) {
					ViewManager.NpcIntroPanelView.Show();
					ViewManager.NpcIntroPanelView.Init(_userData.CurrentNpc.NpcId);
				}
			}
		}

		public void OnStarterPackActionTypeChanged()
		{
			// The button is visible only while ActionType is exactly "Active"; the icon is set
			// only if a store product is also attached.
			StarterPackButton.gameObject.SetActive(_userStarterPack.ActionType == "Active");
			if (_userStarterPack.ActionType == "Active" && _userStarterPack.StoreProduct != null) {
				StarterPackIcon.sprite = ViewManager.UIAtlas.GetSprite(_userStarterPack.StoreProduct.Icon);
				StarterPackIcon.SetNativeSize();
			}
		}

		public void OnStarterPackActionRemainTimeChanged()
		{	
			// The countdown text is updated only while the pack is active; otherwise the button is
			// hidden and the text is left as it was.
			if (_userStarterPack.ActionType == "Active") {
				StarterPackRemainTimeText.text = Converters.UnitTimerText(_userStarterPack.ActionRemainTime, true, 2);
			}
		}

		/// <summary>
		/// Set only by ToggleMenu; UpdateMenuTopContainer compares it with "Kitchen".
		/// </summary>
		public string CurrentMenuType { get; set; }
		/// <summary>
		/// Menu names are matched as exact strings. "Cook" and "None" turn off all three
		/// containers. Music changes only when updateBG is true. "Upgrade" keeps the current music,
		/// and "Edit" leaves the background untouched.
		/// </summary>
		public void ToggleMenu(string menuType, bool updateBG = true)
		{
			CurrentMenuType = menuType;
			
			KitchenMenuContainer.SetActive(menuType == "Kitchen");
			EditMenuContainer.SetActive(menuType == "Edit");
			UpgradeMenuContainer.SetActive(menuType == "Upgrade");

			switch (menuType) {
				case "Cook":
					if (updateBG) {
						SoundManager.PlayMusic("BG_ui");
					}
					ViewManager.ShowAnimatedBackground("Purple");
					break;
				case "Upgrade":
					ViewManager.ShowAnimatedBackground("Purple");
					break;
				case "Kitchen":
					if (updateBG) {
						SoundManager.PlayMusic("BG_kitchen");
					}
					ViewManager.HideAnimatedBackground();
					break;
				case "Edit":
					if (updateBG) {
						SoundManager.PlayMusic("BG_ui");
					}
					break;
			}

			// Called after CurrentMenuType is assigned, because it reads that property.
			UpdateMenuTopContainer();

			// "None" skips the map update, so the map's edit mode stays as it was; every other
			// menu turns edit mode on only for "Edit".
			if (menuType != "None") {
				ViewManager.MapView.OnEditModeUpdated(menuType == "Edit");
			}
		}

		// Main Menu Callback
		public void OnChefChallengeButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// Clicking the button completes the arrow tutorial if it has started.
			if (UserService.IsTutorialStarted("ChallengeButtonArrow")) {
				UserService.CheckFinishTutorial("ChallengeButtonArrow");
			}

			// With no next level, the max-level panel is shown instead of the challenge.
			if (_userData.NextDinerLevel != null) {
				// Until the bubble has been shown, the intro bubble for the next level's NPC opens
				// instead of the panel. This method does not set ChefChallengeBubbleShown itself.
				if (!_userData.ChefChallengeBubbleShown) {
					string bubbleDialog = UserService.GetOtherText("ChefChallengeIntroBubble", _userData.NextDinerLevel.Level);
					ViewManager.ChefChallengeBubbleView.Show();
					ViewManager.ChefChallengeBubbleView.Init(bubbleDialog, _userData.NextDinerLevel.ChefChallengeBubbleNpcId);
				} else {
					// The panel's Show and Init are passed as a callback to the blackout overlay
					// rather than run directly.
					ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
						ViewManager.ChefChallengePanelView.Show();
						ViewManager.ChefChallengePanelView.Init();
					});
				}
			} else {
				ViewManager.DinerLevelMaxPanelView.Show();
				ViewManager.DinerLevelMaxPanelView.Init();
			}
		}

		public void OnShopButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (UserService.IsTutorialStarted("ShopButtonArrow")) {
				UserService.CheckFinishTutorial("ShopButtonArrow");
			}
			// First-open tracking for the shop is recorded only once the FinishDialog tutorial is
			// finished.
			if (UserService.IsTutorialFinished("FinishDialog")) {
				UserService.TrackFirstOpenStats("firstopen_shop");
			}
			
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ViewManager.ShopPanelView.Show();
				ViewManager.ShopPanelView.Init();
			});
		}

		public void OnRecipeButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackFirstOpenStats("firstopen_recipe");
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ViewManager.RecipeIndexPanelView.Show();
				ViewManager.RecipeIndexPanelView.Init();
				// Switching to "Cook" inside the callback hides the menu containers and changes
				// the music along with opening the recipe index.
				ToggleMenu("Cook");
			});
		}

		public void OnCloseCookMenuButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// Closes whichever recipe panel is open before returning to the Kitchen menu.
			if (ViewManager.RecipePanelView.gameObject.activeSelf) {
				ViewManager.RecipePanelView.Close();
			}
			if (ViewManager.RecipeIndexPanelView.gameObject.activeSelf) {
				ViewManager.RecipeIndexPanelView.Close();
			}
			ToggleMenu("Kitchen");
		}

		public void OnNpcButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// The roll is compared with a configured chance. With a chance of 0.3, a roll of 0.25
			// starts a quiz if CanStartFoodQuiz allows it, while a roll of 0.5 falls through to a
			// random NPC trigger event.
			if (SecureRandom.value <= UserService.GetGeneralConfig("NpcFoodQuizChance") && UserService.CanStartFoodQuiz()) {
				UserService.TrackStats("foodquiz_start");
				UserService.TrackFirstOpenStats("firstopen_foodquiz");
				ViewManager.FoodQuizPanelView.Show();
				ViewManager.FoodQuizPanelView.Init(_userData.CurrentNpcId);
			} else {
				TriggerEvent mcTriggerEvent = UserService.GetRandomTriggerEvent("Npc", _userData.CurrentNpcId);
				if (mcTriggerEvent != null) {
					List<TriggerEventScene> triggerEventSceneList = UserService.GetTriggerEventSceneList(mcTriggerEvent.TriggerEventId);
					// The overlay switches to the map type of the event's "Intro" scene, and First
					// throws if the event has no such scene.
					ViewManager.GameOverlayView.ShowSwitchSceneOverlay(
						delegate() {
							ViewManager.TriggerEventPanelView.Show();
							ViewManager.TriggerEventPanelView.Init(mcTriggerEvent);
						}, 
						triggerEventSceneList.First(x => x.SceneType == "Intro").MapType, 
						true
					);
				} else {
					// Neither a quiz nor an event started, so the click only logs a warning.
					Debug.LogWarning("no event found after failed mc chance at diner level " + _userData.DinerLevel);
				}
			}
		}

		// Upgrade Menu Callback
		public void OnUpgradeButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// The upgrade entry always opens on the tool tab.
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ShowToolPanel();
			});
		}

		public void OnPlayerSkillButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			// The other two upgrade tabs are closed first so only one panel is open at a time.
			if (ViewManager.ToolPanelView.gameObject.activeSelf) {
				ViewManager.ToolPanelView.Close();
			}
			if (ViewManager.BoosterPanelView.gameObject.activeSelf) {
				ViewManager.BoosterPanelView.Close();
			}
			ToggleMenu("Upgrade");

			UserService.TrackFirstOpenStats("firstopen_playerskill");
            ViewManager.PlayerSkillPanelView.Show();
			ViewManager.PlayerSkillPanelView.Init();
			// Tab pattern shared by the three upgrade tabs: the selected tab's button is disabled
			// and given the active sprite, and the other two are re-enabled with the inactive
			// sprite.
			PlayerSkillButton.enabled = false;
			ToolButton.enabled = true;
			BoosterButton.enabled = true;
			PlayerSkillBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_active");
			ToolBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
			BoosterBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
		}

		public void OnToolButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ShowToolPanel();
		}

		public void ShowToolPanel()
		{
			if (ViewManager.PlayerSkillPanelView.gameObject.activeSelf) {
				ViewManager.PlayerSkillPanelView.Close();
			}
			if (ViewManager.BoosterPanelView.gameObject.activeSelf) {
				ViewManager.BoosterPanelView.Close();
			}
			ToggleMenu("Upgrade");

			// Advances the tutorial chain: finishing the upgrade-button arrow starts the tool-type
			// arrow.
			if (UserService.IsTutorialStarted("ToolUpgradeButtonArrow")) {
				UserService.CheckFinishTutorial("ToolUpgradeButtonArrow");
				UserService.CheckStartTutorial("ToolTypeButtonArrow");
			}

			UserService.TrackFirstOpenStats("firstopen_tool");
			ViewManager.ToolPanelView.Show();
			// The tool panel always opens on the "Pan" tool spot.
			ViewManager.ToolPanelView.Init(UserService.GetUserToolSpot("Pan"));
			PlayerSkillButton.enabled = true;
			ToolButton.enabled = false;
			BoosterButton.enabled = true;
			PlayerSkillBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
			ToolBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_active");
			BoosterBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
		}

		public void OnBoosterButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ShowBoosterPanel();
		}

		public void ShowBoosterPanel()
		{
			if (ViewManager.PlayerSkillPanelView.gameObject.activeSelf) {
				ViewManager.PlayerSkillPanelView.Close();
			}
			// Same close-others-then-select steps as ShowToolPanel, with the booster tab selected.
			if (ViewManager.ToolPanelView.gameObject.activeSelf) {
				ViewManager.ToolPanelView.Close();
			}
			ToggleMenu("Upgrade");
			UserService.TrackFirstOpenStats("firstopen_booster");
			ViewManager.BoosterPanelView.Show();
			ViewManager.BoosterPanelView.Init();
			PlayerSkillButton.enabled = true;
			ToolButton.enabled = true;
			BoosterButton.enabled = false;
			PlayerSkillBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
			ToolBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_inactive");
			BoosterBg.sprite = ViewManager.UIAtlas.GetSprite("menu_button_active");
		}

		public void OnCloseUpgradeMenuButtonClick()
		{			
			SoundManager.PlayButtonGeneral();
			// Each upgrade panel is closed only if it is active before returning to the Kitchen
			// menu.
			if (ViewManager.ToolPanelView.gameObject.activeSelf) {
				ViewManager.ToolPanelView.Close();
			}
			if (ViewManager.PlayerSkillPanelView.gameObject.activeSelf) {
				ViewManager.PlayerSkillPanelView.Close();
			}
			if (ViewManager.BoosterPanelView.gameObject.activeSelf) {
				ViewManager.BoosterPanelView.Close();
			}
			ToggleMenu("Kitchen");
		}

		// Edit Menu Callback
		public void OnEditButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackFirstOpenStats("firstopen_edit");
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ToggleMenu("Edit");
			});
		}

		public void OnCloseEditMenuButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ToggleMenu("Kitchen");
		}

		public void OnIngredientButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackFirstOpenStats("firstopen_ingredient");
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				// "None" hides every menu container and leaves the map's edit mode as it was while
				// the ingredient panel is open.
				ToggleMenu("None");
				ViewManager.IngredientPanelView.Show();
				ViewManager.IngredientPanelView.Init();
			});
		}

		// Other Button
		// Achievement Menu Callback
		public void OnCloseAchievementMenuButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (ViewManager.AchievementPanelView.gameObject.activeSelf) {
				ViewManager.AchievementPanelView.Close();
			}
			ToggleMenu("Kitchen");
		}

		public void OnStoreProductButtonClick()
		{
			// Presses are ignored while an event, gacha or store panel is open or before the
			// FinishDialog tutorial ends. The guards come before the click sound, so an ignored
			// press stays silent.
			if (ViewManager.TriggerEventPanelView.gameObject.activeSelf) {
				return;
			}

			if (ViewManager.GachaRecipePanelView.gameObject.activeSelf) {
				return;
			}

			if (ViewManager.StoreProductPanelView.gameObject.activeSelf) {
				return;
			}

			if (!UserService.IsTutorialFinished("FinishDialog")) {
				return;
			}

			SoundManager.PlayButtonGeneral();
			UserService.TrackFirstOpenStats("firstopen_store");
			
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ViewManager.StoreProductPanelView.Show();
				ViewManager.StoreProductPanelView.Init("Store");
			});
		}

		public void OnAchievementButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackFirstOpenStats("firstopen_achievement");
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ToggleMenu("None");
				ViewManager.AchievementPanelView.Show();
				ViewManager.AchievementPanelView.Init();
			});
		}

		public void OnOptionButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackFirstOpenStats("firstopen_option");
			ViewManager.GameOverlayView.ShowFastBlackOutOverlay(delegate() {
				ViewManager.OptionPanelView.Show();
				ViewManager.OptionPanelView.Init();
			});
		}


		public void OnStarterPackButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.TrackStats("starterpack_open", _userData.DinerLevel.ToString());
			ViewManager.StarterPackPanelView.Show();
			ViewManager.StarterPackPanelView.Init();
		}

		public void OnFacebookConnectButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.FacebookConnectPanelView.Show();
			ViewManager.FacebookConnectPanelView.Init();
		} 



		public void InitIAPService()
		{
			// Reuses a registered IAPService, or creates one and registers it as a singleton. Init
			// is called with UserService either way.
			IAPService iapService = null;
			Melsatra.SC.TryResolve<IAPService>(out iapService);
			if (iapService == null) {
				iapService = new IAPService();
				Melsatra.SC.RegisterSingleton<IAPService>(iapService);
			}
			iapService.Init(UserService);

			if (iapService != null) {
				// iap sucess
		        iapService.AddPurchaseSuccessAction(delegate(string productId, string transactionId, string receipt) {
					// The product id from the store is looked up as a SKU to find the matching
					// store product.
					StoreProduct storeProduct = UserService.GetStoreProductBySku(productId);

					// A starter pack goes through its own purchase path. Any other product counts
					// the purchase and grants its reward group. The success panels appear only
					// after the FinishDialog tutorial.
					switch (storeProduct.StoreType) {
						case "StarterPack":
							UserService.PurchaseUserStarterPack(storeProduct);
							UserService.TrackStats("starterpack_purchasesuccess", UserService.UserData.DinerLevel.ToString());

			        		if (UserService.IsTutorialFinished("FinishDialog")) {
		        				ViewManager.AlertPanelView.Show();
		        				ViewManager.AlertPanelView.Init(UserService.GetUIText("BundlePurchaseSuccessText"));
								SoundManager.Play("SFX_reward");
							}
							break;
						default:
							UserService.UpdatePurchaseCount(storeProduct.StoreProductId);
							UserService.EarnRewardGroup(storeProduct.RewardGroup);

							if (UserService.IsTutorialFinished("FinishDialog")) {
								ViewManager.EarnPanelView.Show();
								ViewManager.EarnPanelView.Init(storeProduct);
							}
							break;
					}

					// Both branches end here, so reward changes are committed before the
					// purchasing flag is cleared and the purchase panels are closed.
					UserService.CommitUnitOfWork();
					UserService.CommitDatabase();

					ViewManager.StoreProductPanelView.IsPurchasing = false;
					ViewManager.StarterPackPanelView.Close();
					ViewManager.NotEnoughGemPanelView.Close();
		        });

		        // appsflyer track iap
		        iapService.AddPurchaseSuccessDetailAction(delegate(Product product) {
			        	StoreProduct storeProduct = UserService.GetStoreProductBySku(product.definition.id);
						
						// Revenue is reported from the store product's cost in USD; the report is
						// skipped when the service or the product is missing.
						if (AppsFlyerService != null && storeProduct != null) {
							AppsFlyerService.ValidateIap(new AppsFlyerService.TrackIapEventParams() {
								Product = product, 
								Currency = "USD", 
								Quantity = "1", 
								Revenue = storeProduct.PurchaseCost.ToString(),
								Sku = storeProduct.Sku
							});
						}
		        });

		        // iap fail
		        iapService.AddPurchaseFailAction(delegate(string productId, string reason) {
		        	Debug.Log("purchase fail reason: " + reason);

					StoreProduct storeProduct = UserService.GetStoreProductBySku(productId);
					// Starter pack failures are also recorded in stats before the generic failure
					// alert.
					if (storeProduct.StoreType == "StarterPack") {
						UserService.TrackStats("starterpack_purchasefail", UserService.UserData.DinerLevel.ToString());
					}

			        ViewManager.AlertPanelView.Show();
			        ViewManager.AlertPanelView.Init(UserService.GetUIText("PurchaseFailText"));

			        // Clearing the flag lets the store panel accept another purchase after a
			        // failure.
			        ViewManager.StoreProductPanelView.IsPurchasing = false;
		        });
		    }
		}

		public void UpdateTutorialBlock()
		{
			// Each of the four tutorials is subscribed only while not "Finished". The record is
			// also passed as state, so the shared handler knows which tutorial changed, and it is
			// called once to apply the current state.
			PreShopDialog = UserService.GetUserTutorial("PreShopDialog");
			if (PreShopDialog.ActionType != "Finished") {
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTutorial, string>(
					this.PreShopDialog, () => this.PreShopDialog.ActionType,
					this.OnTutorialActionTypeChanged, 
					this.PreShopDialog
				));

				OnTutorialActionTypeChanged(PreShopDialog);
			}

			ShopKeeperDialog = UserService.GetUserTutorial("ShopKeeperDialog");
			if (ShopKeeperDialog.ActionType != "Finished") {
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTutorial, string>(
					this.ShopKeeperDialog, () => this.ShopKeeperDialog.ActionType,
					this.OnTutorialActionTypeChanged, 
					this.ShopKeeperDialog
				));

				OnTutorialActionTypeChanged(ShopKeeperDialog);
			}

			FinishShopDialog = UserService.GetUserTutorial("FinishShopDialog");
			if (FinishShopDialog.ActionType != "Finished") {
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTutorial, string>(
					this.FinishShopDialog, () => this.FinishShopDialog.ActionType,
					this.OnTutorialActionTypeChanged, 
					this.FinishShopDialog
				));

				OnTutorialActionTypeChanged(FinishShopDialog);
			}


			FinishDialog = UserService.GetUserTutorial("FinishDialog");
			if (FinishDialog.ActionType != "Finished") {
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTutorial, string>(
					this.FinishDialog, () => this.FinishDialog.ActionType,
					this.OnTutorialActionTypeChanged, 
					this.FinishDialog
				));

				OnTutorialActionTypeChanged(FinishDialog);
			}
 		}

		private void OnTutorialActionTypeChanged(object state)
		{
			// The state is the UserTutorial passed at subscription time; the tutorial name selects
			// which part of the HUD it controls.
			UserTutorial userTutorial = state as UserTutorial;
			switch (userTutorial.TutorialName) {
				case "PreShopDialog":
					if (userTutorial.ActionType != "Finished") {
						// The kitchen bottom buttons stay hidden until the pre-shop dialog is
						// finished.
						KitchenMenuBottomContainer.SetActive(false);
					} else {
						KitchenMenuBottomContainer.SetActive(true);
					}
					break;
				case "ShopKeeperDialog":
					// Currencies are hidden only while the shopkeeper dialog's ActionType is
					// "None".
					CurrencyContainer.SetActive(userTutorial.ActionType != "None");

					break;
				case "FinishShopDialog":
					// The top bars, cookbook and upgrade buttons become visible once the
					// finish-shop dialog is "Finished".
					UpdateMenuTopContainer();
					MainCookbookButton.gameObject.SetActive(userTutorial.ActionType == "Finished");
					MainUpgradeButton.gameObject.SetActive(userTutorial.ActionType == "Finished");
					break;
				case "FinishDialog":
					// End of tutorial
					break;
			}
		}

		public void UpdateMenuTopContainer()
		{
			// The main top bar shows only in the Kitchen menu after FinishShopDialog is finished,
			// and the kitchen top bar mirrors it.
			MainMenuTopContainer.SetActive(FinishShopDialog.ActionType == "Finished" && CurrentMenuType == "Kitchen");
			KitchenMenuTopContainer.SetActive(MainMenuTopContainer.activeSelf);
		}

		public override void RefreshLanguage()
		{
			// Popovers are refreshed before the base refresh; this needs the list built in Init.
			foreach (CookSpotPopoverView cookSpotPopoverView in _cookSpotPopoverList) {
				cookSpotPopoverView.RefreshLanguage();
			}

			base.RefreshLanguage();
		}
		
	}
}
