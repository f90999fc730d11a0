/*
 * Runs one round of a tile-uncovering board. On first use, Init builds reusable tile, pattern,
 * progress and result views. GenerateNewPattern then places two ingredient shapes and up to two
 * currency bonuses on the 25 tiles and plays a shuffle transition. CheckUnlockIngredient and
 * CheckUnlockShopGachaBonus count down _remainItemCount as items are completed, and
 * UpdateAttemptCount counts down _remainSteps. The round ends when every item is found or when
 * steps reach zero; the latter leads to a single retry offer (ad or currency) or to the result
 * popup, which spends energy and offers a restart. All round counters are reset only through
 * GenerateNewPattern, so every new round must pass through it.
 */
using UnityEngine;
using UnityEngine.UI;
using QUARENEX.Business;
using QUARENEX.Services;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using DG.Tweening;
using Melsatra;
using Melsatra.AdsService;

namespace QUARENEX.Views
{
	public class ShopGachaPanelView : BasePanelView
	{
		/// <summary>
		/// Backing field for the AdsService property; it stays null until resolution succeeds.
		/// </summary>
		private IAdsService _AdsService;
		private UserData _userData;
		private UserShopGacha _userShopGacha;
		/// <summary>
		/// Filled by GetGachaIngredientList through its ref parameter and used only as a stats
		/// label when the round ends.
		/// </summary>
		private int _shopGachaConfigId;
		/// <summary>
		/// Identity matters here: CheckUnlockShopGachaBonus compares the instance it receives
		/// against these references, so the tile must hold this exact object.
		/// </summary>
		private GachaItemInfo _bonusItem1;
		private GachaItemInfo _bonusItem2;
		
		public UIAnimator TileSuffleAnimator;
		/// <summary>
		/// Landing slots for the tiles after the shuffle; slot i receives tile i, so it needs
		/// BOARD_SIZE * BOARD_SIZE entries in board order.
		/// </summary>
		public List<Transform> TileList;
		public GameObject TilePrefab;
		public Transform TileViewContainer;
		/// <summary>
		/// Board tiles in row-major order: index = x + y * BOARD_SIZE, so index 7 is column 2, row
		/// 1.
		/// </summary>
		private List<ShopGachaTileView> _tileViewList = new List<ShopGachaTileView> ();
		
		/// <summary>
		/// Random ordering of the tiles, built once to choose where ingredient 2 goes and rebuilt
		/// to choose bonus tiles.
		/// </summary>
		private List<ShopGachaTileView> _randomList;
		
		public LayoutGroup Ingredient1ProgressGrid;
		public LayoutGroup Ingredient2ProgressGrid;
		
		public LayoutGroup BonusItem1ProgressGrid;
		public LayoutGroup BonusItem2ProgressGrid;
		
		public GameObject ProgressPrefab;
		/// <summary>
		/// Five markers per ingredient; GenerateNewPattern activates the first N, where N is the
		/// number of '1' cells in that ingredient's pattern.
		/// </summary>
		private List<ShopGachaProgressView> _ingredient1ProgressList = new List<ShopGachaProgressView> ();
		private List<ShopGachaProgressView> _ingredient2ProgressList = new List<ShopGachaProgressView> ();
		private ShopGachaProgressView _bonusItem1Progress;
		private ShopGachaProgressView _bonusItem2Progress;
		
		public Text AttemptCountText;
		public CanvasGroup ItemGrid;
		
		public Image Ingredient1Background;
		public Image Ingredient1Icon;
		public Text Ingredient1RarityText;
		public Image Ingredient1Frame;
		public Text Ingredient1QuantityText;
		
		public Image Ingredient2Background;
		public Image Ingredient2Icon;
		public Text Ingredient2RarityText;
		public Image Ingredient2Frame;
		public Text Ingredient2QuantityText;
		
		public GameObject BonusItem1Container;
		public Image BonusItem1Background;
		public Image BonusItem1Icon;
		public Text BonusItem1Text;
		public Image BonusItem1Frame;
		public Text BonusItem1AmountText;
		
		public GameObject BonusItem2Container;
		public Image BonusItem2Background;
		public Image BonusItem2Icon;
		public Text BonusItem2Text;
		public Image BonusItem2Frame;
		public Text BonusItem2AmountText;
		
		public GameObject PatternContainer;
		public GameObject IngredientPatternContainer;
		public GridLayoutGroup PatternGrid;
		public GameObject PatternPrefab;
		public Text IngredientNameText;
		public Text RequireDiscoverText;
		private List<ShopGachaPatternView> _patternList = new List<ShopGachaPatternView> ();
		
		public GameObject RetryContainer;
		public Image RetryBlocker;
		public GameObject RetryContent;
		public Button VideoRetryButton;
		public GameObject VideoRetryBlock;
		public Text VideoRetryRemainTimeText;
		public Text RetryAttemptCountText;
		public Text GemRetryButtonText;

		public GameObject ResultContainer;
		public Image ResultBlocker;
		public GameObject ResultContent;
		public Text ResultTitleText;
		public LayoutGroup ResultGrid;
		public GameObject ResultPrefab;
		/// <summary>
		/// Four result slots match the most items a round can hold: two ingredients and two
		/// bonuses. _resultInfoList fills in the order items are completed.
		/// </summary>
		private List<ShopGachaResultView> _resultList = new List<ShopGachaResultView> ();
		private List<GachaItemInfo> _resultInfoList = new List<GachaItemInfo> ();
		public Text NoItemFoundText;
		
		public GameObject ContinueContainer;
		public Text EnergyText;
		
		public GameObject CannotContinueContainer;
		public Text CannotContinueText;
		
		public Button CheatAddStepButton;
		public Button CheatRefreshButton;
		
		private const int BOARD_SIZE = 5;
		/// <summary>
		/// Entry 0 gets a random origin that always fits; entry 1 is then placed at the first
		/// random origin that does not overlap entry 0.
		/// </summary>
		private List<GachaItemInfo> _ingredientList = new List<GachaItemInfo>();

		private int _ingredient1PatternCount;
		private int _ingredient2PatternCount;
		/// <summary>
		/// Items still hidden: starts at 2 for the ingredients, plus one per bonus; reaching zero
		/// ends the round early.
		/// </summary>
		private int _remainItemCount;
		private int _usedSteps;
		/// <summary>
		/// _usedSteps is only reported to stats; _remainSteps drives the end of the round.
		/// </summary>
		private int _remainSteps;
		private bool _adsWatched;
		/// <summary>
		/// _retried limits the retry offer to once per round; _adsWatched picks the stats key and
		/// blocks a second ad in the same round.
		/// </summary>
		private bool _retried;
		private bool _doubleIngredientBuff;
		private bool _doubleShopGachaBonus;
		/// <summary>
		/// Guards the one-time pool creation, so later Init calls reuse the same views.
		/// </summary>
		private bool _inited;

		public ShopGachaPanelView ()
		{
		}

		/// <summary>
		/// Resolves the service on first use. If resolution fails, it returns null and tries again
		/// on the next access; OnVideoRetryButtonClick treats null as having no ads.
		/// </summary>
		protected IAdsService AdsService {
			get {
				if (_AdsService == null) {
					SC.TryResolve<IAdsService> (out _AdsService);
				}
				return _AdsService;
			}
		}

		public void Init (UserShopGacha userShopGacha)
		{
			// One-time pools: 25 tiles, 16 pattern cells (enough for a 4x4 pattern), five progress
			// markers per ingredient, one per bonus, and four result slots.
			if (!_inited) {
				for (int i = 0; i < BOARD_SIZE * BOARD_SIZE; i++) {
					_tileViewList.Add (CreateTileView (i));
				}
				for (int i = 0; i < 16; i++) {
					_patternList.Add (CreatePatternView (PatternGrid.transform));
				}
				for (int i = 0; i < BOARD_SIZE; i++) {
					_ingredient1ProgressList.Add (CreateProgressView (Ingredient1ProgressGrid.transform));
				}
				for (int i = 0; i < BOARD_SIZE; i++) {
					_ingredient2ProgressList.Add (CreateProgressView (Ingredient2ProgressGrid.transform));
				}
				_bonusItem1Progress = CreateProgressView (BonusItem1ProgressGrid.transform);
				_bonusItem2Progress = CreateProgressView (BonusItem2ProgressGrid.transform);
				for (int i = 0; i < 4; i++) {
					_resultList.Add (CreateResultView (ResultGrid.transform));
				}
				_userData = UserService.UserData;
				_inited = true;
			}
			_userShopGacha = userShopGacha;
			// Only ids 1 and 2 configure the transition animation; any other id leaves the
			// animator as it was.
			switch (_userShopGacha.ShopGachaId) {
			case 1:
				TileSuffleAnimator.Init ("Animations/SkeletonData/UI/shop_gacha_coin_transition_SkeletonData");
				break;
			case 2:
				TileSuffleAnimator.Init ("Animations/SkeletonData/UI/shop_gacha_gem_transition_SkeletonData");
				break;
			}
			GenerateNewPattern ();
			CheatAddStepButton.gameObject.SetActive (Debug.isDebugBuild && ApplicationDetails.CurrentDetails.EnableCheat);
			CheatRefreshButton.gameObject.SetActive (Debug.isDebugBuild && ApplicationDetails.CurrentDetails.EnableCheat);
			// Keeps the video retry button in step with the recover timer; the direct call that
			// follows applies the current value immediately.
			AddDisposable (PropertyWeakSubscription.Subscribe<UserData, int> (_userData, () => _userData.VideoRetryRecoverTime, OnVideoRetryRecoverTimeChanged));
			OnVideoRetryRecoverTimeChanged ();
			RefreshLanguage ();
		}

		/// <summary>
		/// Zero recover time means a video retry is available. The button and its blocker swap only
		/// when availability changes, but the timer text is refreshed on every call.
		/// </summary>
		public void OnVideoRetryRecoverTimeChanged ()
		{
			bool available = _userData.VideoRetryRecoverTime == 0;
			if (available && !VideoRetryButton.gameObject.activeSelf) {
				VideoRetryButton.gameObject.SetActive (true);
				VideoRetryBlock.SetActive (false);
			}
			if (!available && VideoRetryButton.gameObject.activeSelf) {
				VideoRetryButton.gameObject.SetActive (false);
				VideoRetryBlock.SetActive (true);
			}
			VideoRetryRemainTimeText.text = Converters.UnitTimerText (_userData.VideoRetryRecoverTime, true, 2);
		}

		/// <summary>
		/// Starts a new round. Steps and flags reset first, then tiles are reset, so the placement
		/// loops and CanAssignPattern see this round's state only.
		/// </summary>
		public void GenerateNewPattern ()
		{
			// Both buff flags are read once here and hold for the whole round, even if a buff runs
			// out mid-round.
			_doubleIngredientBuff = UserService.GetUserBuff (2).RemainTime > 0.0f;
			_doubleShopGachaBonus = UserService.HasDoubleShopGachaBonus ();

			UpdateAttemptCount (true);
			foreach (ShopGachaTileView tileView in _tileViewList) {
				tileView.ResetLayout (_userShopGacha.ShopGachaId);
			}
			_resultInfoList.Clear ();
			foreach (ShopGachaResultView resultView in _resultList) {
				resultView.Init (null);
			}
			// The item grid stays invisible until FinishTileShuffleAnimation fades it in.
			ItemGrid.alpha = 0.0f;
			// The two ingredients; UpdateShopGachaBonus adds one for each bonus it places.
			_remainItemCount = 2;
			_ingredientList = UserService.GetGachaIngredientList (_userShopGacha.ShopGachaId, ref _shopGachaConfigId);

			// The origin never goes past BOARD_SIZE minus the pattern size on either axis, so the
			// whole shape fits without a bounds check.
			int x1 = SecureRandom.Range (0, BOARD_SIZE - _ingredientList [0].Ingredient.PatternWidth);
			int y1 = SecureRandom.Range (0, BOARD_SIZE - _ingredientList [0].Ingredient.PatternHeight);
			// Row-major origin, e.g. x1 = 1, y1 = 2 gives 1 + 2 * 5 = 11.
			int offset1 = x1 + y1 * BOARD_SIZE;
			int o1 = offset1;
			int i1 = offset1;
			
			_ingredient1PatternCount = 0;
			// Pattern holds the shape row by row, each row PatternWidth characters long. i1 walks
			// along a board row, and after PatternWidth cells o1 moves down one board row. For
			// width 2 at origin 11, the characters map to tiles 11, 12, 16, 17. Only '1' cells
			// receive the ingredient and are counted.
			for (int i = 0; i < _ingredientList [0].Ingredient.Pattern.Length; i++) {
				if (_ingredientList [0].Ingredient.Pattern [i] == '1') {
					_ingredient1PatternCount++;
					// Every tile of the shape carries the full quantity, doubled while the buff is
					// active.
					_tileViewList [i1].UpdateIngredientInfo (_ingredientList [0].Ingredient, (_doubleIngredientBuff ? _ingredientList [0].IngredientQuantity * 2 : _ingredientList [0].IngredientQuantity));
				}
				i1++;
				if (i1 - o1 == _ingredientList [0].Ingredient.PatternWidth) {
					o1 += BOARD_SIZE;
					i1 = o1;
				}
			}
			for (int i = 0; i < BOARD_SIZE; i++) {
				_ingredient1ProgressList [i].Init (i < _ingredient1PatternCount);
			}

			// OrderBy evaluates the random key once per tile, which gives a shuffled order of
			// candidate origins for ingredient 2.
			_randomList = _tileViewList.OrderBy (x => SecureRandom.value).ToList ();

			_ingredient2PatternCount = 0;
			foreach (ShopGachaTileView randomTileView in _randomList) {
				// The board index of the shuffled tile serves as the candidate origin.
				int targetIndex = _tileViewList.IndexOf (randomTileView);
				// Rejects origins where the shape would cross the board edge or cover a tile
				// already holding ingredient 1.
				if (CanAssignPattern (targetIndex, _ingredientList [1].Ingredient)) {
					int o2 = targetIndex;
					int i2 = o2;
					for (int i = 0; i < _ingredientList [1].Ingredient.Pattern.Length; i++) {
						if (_ingredientList [1].Ingredient.Pattern [i] == '1') {
							_ingredient2PatternCount++;
							_tileViewList [i2].UpdateIngredientInfo (_ingredientList [1].Ingredient, (_doubleIngredientBuff ? _ingredientList [1].IngredientQuantity * 2 : _ingredientList [1].IngredientQuantity));
						}
						i2++;
						if (i2 - o2 == _ingredientList [1].Ingredient.PatternWidth) {
							o2 += BOARD_SIZE;
							i2 = o2;
						}
					}
					// Only the first origin that fits is used.
					break;
				}
			}

			// Zero means no origin passed CanAssignPattern, so no tile carries ingredient 2.
			if (_ingredient2PatternCount == 0) {
				Debug.LogWarning ("can't assign pattern for ingredient 2, " + _ingredientList [1].Ingredient.Rarity + " " + _ingredientList [1].Ingredient.IngredientType);
			}
			for (int i = 0; i < BOARD_SIZE; i++) {
				_ingredient2ProgressList [i].Init (i < _ingredient2PatternCount);
			}
			Ingredient1Background.sprite = ViewManager.UIAtlas.GetSprite ("button_white");
			Ingredient1Frame.sprite = ViewManager.UIAtlas.GetSprite ("button_brown_frame_bg");
			Ingredient1Icon.sprite = ViewManager.UIAtlas.GetSprite (_ingredientList [0].Ingredient.Icon);
			ViewManager.UpdateRarityText (Ingredient1RarityText, _ingredientList [0].Ingredient.Rarity);
			// The label shows the same doubled-or-not quantity that was stored on the tiles.
			Ingredient1QuantityText.text = "x" + (_doubleIngredientBuff ? (_ingredientList [0].IngredientQuantity * 2).ToString () : _ingredientList [0].IngredientQuantity.ToString ());
			Ingredient2Background.sprite = ViewManager.UIAtlas.GetSprite ("button_white");
			Ingredient2Frame.sprite = ViewManager.UIAtlas.GetSprite ("button_brown_frame_bg");
			Ingredient2Icon.sprite = ViewManager.UIAtlas.GetSprite (_ingredientList [1].Ingredient.Icon);
			ViewManager.UpdateRarityText (Ingredient2RarityText, _ingredientList [1].Ingredient.Rarity);
			Ingredient2QuantityText.text = "x" + (_doubleIngredientBuff ? (_ingredientList [1].IngredientQuantity * 2).ToString () : _ingredientList [1].IngredientQuantity.ToString ());

			// Bonuses are placed after both ingredients, so they can only take tiles left empty.
			UpdateShopGachaBonus ();
			RetryContainer.SetActive (false);
			PatternContainer.SetActive (false);
			ResultContainer.SetActive (false);
			StartCoroutine (PlayTileShuffleAnimation ());
		}

		public IEnumerator PlayTileShuffleAnimation ()
		{
			// The blocker stays up until FinishTileShuffleAnimation hides the overlay, which stops
			// tile input during the transition.
			ViewManager.GameOverlayView.ShowBlocker ();
			TileSuffleAnimator.gameObject.SetActive (true);
			// A near-instant tween used as a short delay. Its completion hides the board and
			// stacks every tile at the container centre, so the tiles fly out from there when the
			// board reappears.
			TileViewContainer.DOScale (1, 0.01f).OnComplete (delegate {
				TileViewContainer.gameObject.SetActive (false);
				foreach (ShopGachaTileView tileView in _tileViewList) {
					tileView.transform.localScale = Vector3.one;
					tileView.transform.localPosition = Vector3.zero;
				}
			});
			// FinishTileShuffleAnimation is passed as the completion callback, so the board is
			// shown only once the transition ends.
			TileSuffleAnimator.PlayAnimation ("Transition", false, FinishTileShuffleAnimation);
			SoundManager.Play ("SFX_card_transition_in");
			yield return new WaitForSecondsRealtime (2.5f);
		}

		/// <summary>
		/// Tile i tweens from the stacked centre to TileList[i] with a slight overshoot. The item
		/// grid fades in after 0.7 s.
		/// </summary>
		public void FinishTileShuffleAnimation ()
		{
			SoundManager.Play ("SFX_card_transition_out");
			TileSuffleAnimator.gameObject.SetActive (false);
			TileViewContainer.gameObject.SetActive (true);
			foreach (ShopGachaTileView tileView in _tileViewList) {
				Transform t = TileList [_tileViewList.IndexOf (tileView)];
				tileView.transform.DOMove (t.transform.position, 0.5f).SetEase (Ease.OutBack, 1);
				tileView.transform.DOScale (t.transform.localScale, 0.5f);
			}
			ViewManager.GameOverlayView.HideOverlay ();
			ItemGrid.DOFade (1, 0.1f).SetDelay (0.7f);

			// Invoke looks up the method by its string name, so renaming CheckUpdateTutorial needs
			// this string changed too.
			Invoke ("CheckUpdateTutorial", 0.5f);
		}

		private void CheckUpdateTutorial ()
		{
			// Starts the pattern hint tutorial only if it has never been started or finished.
			if (!UserService.IsTutorialStarted ("PatternHintDialog") && !UserService.IsTutorialFinished ("PatternHintDialog")) {
				UserService.CheckStartTutorial ("PatternHintDialog");
			}
		}

		/// <summary>
		/// Clears the previous round's bonuses first, so a round with no bonus definition shows
		/// none. Bonuses appear only after the FinishDialog tutorial is done.
		/// </summary>
		public void UpdateShopGachaBonus ()
		{
			_bonusItem1 = null;
			_bonusItem2 = null;
			BonusItem1Container.SetActive (false);
			BonusItem2Container.SetActive (false);

			if (!UserService.IsTutorialFinished ("FinishDialog")) {
				return;
			}
			ShopGachaBonus bonusInfo = UserService.GetShopGachaBonus (_userShopGacha.ShopGachaId);
			if (bonusInfo != null) {
				// A fresh random order. A free tile has no ingredient, no bonus and is not shown,
				// so bonus 2 never lands on bonus 1's tile.
				_randomList = _tileViewList.OrderBy (x => SecureRandom.value).ToList ();

				// A bonus needs a non-empty currency type and a positive amount. The amount
				// doubles under _doubleShopGachaBonus, e.g. 50 becomes 100.
				if (!string.IsNullOrEmpty (bonusInfo.CurrencyType1) && bonusInfo.CurrencyAmount1 > 0) {
					_bonusItem1 = new GachaItemInfo {
						CurrencyType = bonusInfo.CurrencyType1,
						CurrencyAmount = bonusInfo.CurrencyAmount1  * (_doubleShopGachaBonus ? 2 : 1)
					};
					foreach (ShopGachaTileView randomTileView in _randomList) {
						if (randomTileView.Ingredient == null && randomTileView.BonusItem == null && !randomTileView.Shown) {
							randomTileView.UpdateShopGachaBonus (_bonusItem1);
							BonusItem1Container.SetActive (true);
							BonusItem1Background.sprite = ViewManager.UIAtlas.GetSprite ("button_white");
							BonusItem1Frame.sprite = ViewManager.UIAtlas.GetSprite ("button_brown_frame_bg");
							// The icon sprite name is "icon_" followed by the currency type in
							// lower case.
							BonusItem1Icon.sprite = ViewManager.UIAtlas.GetSprite ("icon_" + _bonusItem1.CurrencyType.ToLower ());
							BonusItem1Text.text = UserService.GetUIText (_bonusItem1.CurrencyType + "Text");
							BonusItem1AmountText.text = Converters.ShortenNumberText (_bonusItem1.CurrencyAmount);
							break;
						}
					}
					_remainItemCount++;
				}
				if (!string.IsNullOrEmpty (bonusInfo.CurrencyType2) && bonusInfo.CurrencyAmount2 > 0) {
					_bonusItem2 = new GachaItemInfo {
						CurrencyType = bonusInfo.CurrencyType2,
						CurrencyAmount = bonusInfo.CurrencyAmount2 * (_doubleShopGachaBonus ? 2 : 1)
					};
					foreach (ShopGachaTileView randomTileView in _randomList) {
						if (randomTileView.Ingredient == null && randomTileView.BonusItem == null && !randomTileView.Shown) {
							randomTileView.UpdateShopGachaBonus (_bonusItem2);
							BonusItem2Container.SetActive (true);
							BonusItem2Background.sprite = ViewManager.UIAtlas.GetSprite ("button_white");
							BonusItem2Frame.sprite = ViewManager.UIAtlas.GetSprite ("button_brown_frame_bg");
							BonusItem2Icon.sprite = ViewManager.UIAtlas.GetSprite ("icon_" + _bonusItem2.CurrencyType.ToLower ());
							BonusItem2Text.text = UserService.GetUIText (_bonusItem2.CurrencyType + "Text");
							BonusItem2AmountText.text = Converters.ShortenNumberText (_bonusItem2.CurrencyAmount);
							break;
						}
					}
					_remainItemCount++;
				}
			}
			// A bonus progress marker is active only when that bonus exists this round.
			_bonusItem1Progress.Init (_bonusItem1 != null);
			_bonusItem2Progress.Init (_bonusItem2 != null);
		}

		/// <summary>
		/// Tests whether the shape fits with its top-left at targetIndex. The column must not
		/// exceed BOARD_SIZE - PatternWidth and the row must not exceed BOARD_SIZE - PatternHeight;
		/// for example, width 3 at index 8 (column 3) fails because 3 &gt; 2. Then no '1' cell may
		/// land on a tile that already has an ingredient; '0' cells may overlap anything.
		/// </summary>
		public bool CanAssignPattern (int targetIndex, Ingredient ingredient)
		{
			if (targetIndex % BOARD_SIZE > BOARD_SIZE - ingredient.PatternWidth) {
				return false;
			}
			if (targetIndex / BOARD_SIZE > BOARD_SIZE - ingredient.PatternHeight) {
				return false;
			}
			int o = targetIndex;
			int i = o;
			// Same row-by-row walk as in GenerateNewPattern; the edge checks above keep i inside
			// the board.
			for (int j = 0; j < ingredient.Pattern.Length; j++) {
				if (ingredient.Pattern [j] == '1' && _tileViewList [i].Ingredient != null) {
					return false;
				}
				i++;
				if (i - o == ingredient.PatternWidth) {
					o += BOARD_SIZE;
					i = o;
				}
			}
			return true;
		}

		/// <summary>
		/// True while play can go on: steps left and something still hidden.
		/// </summary>
		public bool HasAttemptCountAndItem ()
		{
			return _remainSteps > 0 && _remainItemCount > 0;
		}

		/// <summary>
		/// With reset, starts a round: clears the retry and ad flags and takes the step count from
		/// the user service. Without it, uses up one step. Three or fewer remaining steps are shown
		/// in red.
		/// </summary>
		public void UpdateAttemptCount (bool reset = false)
		{
			if (reset) {
				_retried = false;
				_adsWatched = false;
				_usedSteps = 0;
				_remainSteps = UserService.GetShopGachaStep (_userShopGacha);
			} else {
				_usedSteps++;
				_remainSteps--;
				
				// With one step left and fewer than two results found (bonuses count too), the
				// first AddStepDialog tutorial grants 15 extra steps, but only if the tutorial
				// actually starts.
				if (_remainSteps == 1 && _resultInfoList.Count < 2 && !UserService.IsTutorialStarted ("AddStepDialog") && !UserService.IsTutorialFinished ("AddStepDialog")) {
					if (UserService.CheckStartTutorial ("AddStepDialog")) {
						_remainSteps += 15;
					}
				}
				// Only an exact zero schedules the end. The one-second Invoke delay lets the last
				// reveal play; the string must match OnGameFinished.
				if (_remainSteps == 0) {
					Invoke ("OnGameFinished", 1);
				}
			}
			if (_remainSteps <= 3) {
				AttemptCountText.text = "<color=#FF0000>" + _remainSteps.ToString () + "</color>";
			} else {
				AttemptCountText.text = _remainSteps.ToString ();
			}
		}

		public void OnGameFinished ()
		{
			// If every item was found, CheckUnlockIngredient or CheckUnlockShopGachaBonus has
			// already started the results, so nothing happens here. Otherwise the retry offer
			// comes first, once per round and only after the FinishDialog tutorial.
			if (_remainItemCount > 0) {
				if (!_retried && UserService.IsTutorialFinished ("FinishDialog")) {
					StartCoroutine (ShowRetryAnimation ());
				} else {
					StartCoroutine (ShowResultAnimation ());
				}
			}
		}

		/// <summary>
		/// Counts tiles of this ingredient (by reference) that are not yet shown, so the revealed
		/// tile must already be marked shown when this runs. At zero, the ingredient is granted and
		/// discovered, recorded for the results, and the round ends if it was the last item.
		/// </summary>
		public void CheckUnlockIngredient (Ingredient ingredient, int quantity)
		{
			int remainPatternCount = _tileViewList.Count (x => x.Ingredient == ingredient && !x.Shown);
			UpdateProgress (ingredient, remainPatternCount);
			
			if (remainPatternCount == 0) {
				_remainItemCount--;
				UserService.EarnIngredient (ingredient.IngredientId, quantity);
				UserService.DiscoverIngredient (ingredient.IngredientId);
				_resultInfoList.Add (new GachaItemInfo {
					Ingredient = ingredient,
					IngredientQuantity = quantity
				});
				if (_remainItemCount == 0) {
					StartCoroutine (ShowResultAnimation ());
				}
			}
		}
		
		/// <summary>
		/// Fills one marker per found cell: pattern count minus remaining. A 4-cell shape with 1
		/// cell left fills markers 0 to 2. When nothing remains, the ingredient's card switches to
		/// its selected sprites. Any ingredient other than the two in play is ignored.
		/// </summary>
		public void UpdateProgress (Ingredient ingredient, int remainPatternCount)
		{
			if (ingredient == _ingredientList [0].Ingredient) {
				for (int i = 0; i < _ingredient1PatternCount - remainPatternCount; i++) {
					_ingredient1ProgressList [i].UpdateProgress (true);
				}
				Ingredient1Background.sprite = ViewManager.UIAtlas.GetSprite (remainPatternCount == 0 ? "button_select" : "button_white");
				Ingredient1Frame.sprite = ViewManager.UIAtlas.GetSprite (remainPatternCount == 0 ? "button_brown_frame_bg_select" : "button_brown_frame_bg");
			} else if (ingredient == _ingredientList [1].Ingredient) {
				for (int i = 0; i < _ingredient2PatternCount - remainPatternCount; i++) {
					_ingredient2ProgressList [i].UpdateProgress (true);
				}
				Ingredient2Background.sprite = ViewManager.UIAtlas.GetSprite (remainPatternCount == 0 ? "button_select" : "button_white");
				Ingredient2Frame.sprite = ViewManager.UIAtlas.GetSprite (remainPatternCount == 0 ? "button_brown_frame_bg_select" : "button_brown_frame_bg");
			}
		}

		/// <summary>
		/// Matches the bonus by reference to mark its card. The currency is granted at once and
		/// recorded for the results; the last hidden item ends the round.
		/// </summary>
		public void CheckUnlockShopGachaBonus (GachaItemInfo bonusItem)
		{
			if (_bonusItem1 == bonusItem) {
				BonusItem1Background.sprite = ViewManager.UIAtlas.GetSprite ("button_select");
				BonusItem1Frame.sprite = ViewManager.UIAtlas.GetSprite ("button_brown_frame_bg_select");
				_bonusItem1Progress.UpdateProgress (true);
			} else if (_bonusItem2 == bonusItem) {
				BonusItem2Background.sprite = ViewManager.UIAtlas.GetSprite ("button_select");
				BonusItem2Frame.sprite = ViewManager.UIAtlas.GetSprite ("button_brown_frame_bg_select");
				_bonusItem2Progress.UpdateProgress (true);
			}
			UserService.EarnCurrency (bonusItem.CurrencyType, bonusItem.CurrencyAmount);
			_resultInfoList.Add (new GachaItemInfo {
				CurrencyType = bonusItem.CurrencyType,
				CurrencyAmount = bonusItem.CurrencyAmount
			});
			
			_remainItemCount--;
			if (_remainItemCount == 0) {
				StartCoroutine (ShowResultAnimation ());
			}
		}
		
		/// <summary>
		/// The tile is parented to TileViewContainer; it gets its board place from its position in
		/// _tileViewList, which FinishTileShuffleAnimation uses.
		/// </summary>
		public ShopGachaTileView CreateTileView (int index)
		{
			GameObject obj = Instantiate (TilePrefab, TileViewContainer.transform);
			ShopGachaTileView view = obj.GetComponent<ShopGachaTileView> ();
			view.Init ();
			return view;
		}
		
		public ShopGachaPatternView CreatePatternView (Transform parent)
		{
			GameObject obj = Instantiate (PatternPrefab, parent);
			ShopGachaPatternView view = obj.GetComponent<ShopGachaPatternView> ();
			view.Init (null);
			return view;
		}

		public ShopGachaProgressView CreateProgressView (Transform parent)
		{
			GameObject obj = Instantiate (ProgressPrefab, parent);
			ShopGachaProgressView view = obj.GetComponent<ShopGachaProgressView> ();
			view.Init (false);
			return view;
		}
		
		public ShopGachaResultView CreateResultView (Transform parent)
		{
			GameObject obj = Instantiate (ResultPrefab, parent);
			ShopGachaResultView view = obj.GetComponent<ShopGachaResultView> ();
			view.Init (null);
			return view;
		}
		
		private void ShowPatternContainer (Ingredient ingredient)
		{
			// Opening a pattern hint completes the hint-arrow tutorial if it is running.
			if (UserService.IsTutorialStarted ("PatternHintArrow")) {
				UserService.CheckFinishTutorial ("PatternHintArrow");
			}
			UserIngredient userIngredient = UserService.GetUserIngredient (ingredient.IngredientId);
			// A pattern that needs discovery stays hidden behind RequireDiscoverText until the
			// user has discovered it.
			if (ingredient.RequireDiscoverPattern && !userIngredient.PatternDiscovered) {
				IngredientPatternContainer.SetActive (false);
				RequireDiscoverText.gameObject.SetActive (true);
			} else {
				IngredientPatternContainer.SetActive (true);
				RequireDiscoverText.gameObject.SetActive (false);
				// The grid wraps after PatternWidth cells, so the cells render in the same
				// row-by-row layout as the Pattern string.
				PatternGrid.constraintCount = ingredient.PatternWidth;
				
				int o = 0;
				int i = 0;
				// Shows the first Pattern.Length of the 16 pooled cells and hides the rest.
				for (int j = 0; j < 16; j++) {
					if (j < ingredient.Pattern.Length) {
						_patternList [j].gameObject.SetActive (true);
						_patternList [i].Init (ingredient.Pattern [j] == '1' ? ingredient : null);
						i++;
						if (i - o == ingredient.PatternWidth) {
							o += ingredient.PatternWidth;
							i = o;
						}
					} else {
						_patternList [j].gameObject.SetActive (false);
					}
				}
				
				IngredientNameText.text = UserService.GetUIText (ingredient.IngredientType + "Text");
				// Patterns taller than three rows are scaled to 0.8 so they fit the popup.
				PatternGrid.transform.localScale = Vector3.one * (ingredient.PatternHeight > 3 ? 0.8f : 1.0f);
			}
			PatternContainer.SetActive (true);
		}

		/// <summary>
		/// The blocker fades to 60% black, and after 0.8 s the content pops from 0.95 to 0.98 to
		/// full scale. SetUpdate(true) runs those tweens on unscaled time, matching the realtime
		/// waits.
		/// </summary>
		private IEnumerator ShowRetryAnimation ()
		{
			float duration = 0.2f;
			RetryContainer.SetActive (true);
			RetryBlocker.color = new Color (0, 0, 0, 0);
			RetryContent.SetActive (false);
			// The offer text is formatted with the number of extra steps a retry grants.
			RetryAttemptCountText.text = string.Format (UserService.GetUIText ("ShopGachaPanelText4"), _userShopGacha.ShopGacha.RetryStep);
			GemRetryButtonText.text = _userShopGacha.ShopGacha.RetryCurrencyAmount.ToString ();

			RetryContent.transform.localScale = Vector3.one * 0.95f;
			RetryBlocker.DOColor (new Color (0, 0, 0, 0.6f), 0.15f);
			yield return new WaitForSecondsRealtime (0.8f);
			RetryContent.gameObject.SetActive (true);
			RetryContent.transform.DOScale (Vector3.one * 0.98f, duration).SetEase (Ease.OutBack, 5).SetUpdate (true);
			yield return new WaitForSecondsRealtime (duration);
			RetryContent.transform.DOScale (Vector3.one, duration / 2).SetEase (Ease.OutQuad).SetUpdate (true);
		}
		
		/// <summary>
		/// Runs when all items are found, or when steps ran out and retry was declined or already
		/// used. In the second case every hidden tile is revealed first and the popup waits longer.
		/// UpdateResultContainer, which also spends energy, runs before the popup appears.
		/// </summary>
		private IEnumerator ShowResultAnimation ()
		{
			if (_remainItemCount > 0) {
				foreach (ShopGachaTileView tileView in _tileViewList) {
					if (!tileView.Shown) {
						tileView.PlayShowAnimation ();
					}
				}
				yield return new WaitForSecondsRealtime (1.5f);
			} else {
				yield return new WaitForSecondsRealtime (1.0f);
			}
			float duration = 0.2f;
			ResultContainer.SetActive (true);
			ResultBlocker.color = new Color (0, 0, 0, 0);
			ResultContent.SetActive (false);
			UpdateResultContainer ();

			ResultContent.transform.localScale = Vector3.one * 0.95f;
			ResultBlocker.DOColor (new Color (0, 0, 0, 0.6f), 0.15f);
			yield return new WaitForSecondsRealtime (0.5f);
			ResultContent.gameObject.SetActive (true);
			ResultContent.transform.DOScale (Vector3.one * 0.98f, duration).SetEase (Ease.OutBack, 5).SetUpdate (true);

			// Reaching the results completes the add-step tutorial if it is still open.
			if (!UserService.IsTutorialFinished ("AddStepDialog")) {
				UserService.CheckFinishTutorial ("AddStepDialog");
			}
			if (!UserService.IsTutorialStarted ("FinishShopDialog") && !UserService.IsTutorialFinished ("FinishShopDialog")) {
				UserService.TrackStats ("tutorial_shopgachastepcount", _usedSteps.ToString (), string.Empty, string.Empty);
				UserService.CheckStartTutorial ("FinishShopDialog");
			}
			// The stats key shows how the round went: never extended, extended by video, or
			// extended by currency. Only ingredient results are counted.
			if (!_retried) {
				UserService.TrackStats ("shopgacha_{0}", _resultInfoList.Count (x => x.Ingredient != null).ToString (), _shopGachaConfigId.ToString (), string.Empty);
			} else if (_adsWatched) {
				UserService.TrackStats ("shopgacha_video_{0}", _resultInfoList.Count (x => x.Ingredient != null).ToString (), _shopGachaConfigId.ToString (), string.Empty);
			} else {
				UserService.TrackStats ("shopgacha_gem_{0}", _resultInfoList.Count (x => x.Ingredient != null).ToString (), _shopGachaConfigId.ToString (), string.Empty);
			}
			yield return new WaitForSecondsRealtime (duration);
			ResultContent.transform.DOScale (Vector3.one, duration / 2).SetEase (Ease.OutQuad).SetUpdate (true);
			yield return new WaitForSecondsRealtime (duration / 2);
		}
		
		/// <summary>
		/// Fills result slots in the order items were found. Every call spends shop gacha energy,
		/// so it must run once per round.
		/// </summary>
		public void UpdateResultContainer ()
		{
			int i = 0;
			foreach (GachaItemInfo info in _resultInfoList) {
				_resultList [i].Init (info);
				i++;
			}
			// The achievement counts only rounds where both ingredients were found.
			if (_resultInfoList.Count (x=>x.Ingredient != null) == 2) {
				UserService.UpdateAchievementAmount ("GachaBothIngredient", 1);
			}
			UserService.UseShopGachaEnergy (_userShopGacha);
			// Zero filled slots means nothing was found, so the popup shows the no-item text
			// instead of the grid.
			if (i > 0) {
				ResultTitleText.text = UserService.GetUIText ("ShopGachaPanelText5");
				ResultGrid.gameObject.SetActive (true);
				NoItemFoundText.gameObject.SetActive (false);
			} else {
				ResultTitleText.text = UserService.GetUIText ("ShopGachaPanelText6");
				ResultGrid.gameObject.SetActive (false);
				NoItemFoundText.gameObject.SetActive (true);
			}
			EnergyText.text = _userShopGacha.Energy.ToString () + "/" + _userShopGacha.MaxEnergy.ToString ();
			// Being unable to earn ingredients takes priority over having no energy; either one
			// hides the continue option.
			if (!UserService.CanEarnIngredient ()) {
				ContinueContainer.SetActive (false);
				CannotContinueContainer.SetActive (true);
				CannotContinueText.text = UserService.GetUIText ("ShopGachaPanelText10");
			} else if (_userShopGacha.Energy == 0) {
				ContinueContainer.SetActive (false);
				CannotContinueContainer.SetActive (true);
				CannotContinueText.text = UserService.GetUIText ("ShopGachaPanelText11");
			} else {
				ContinueContainer.SetActive (true);
				CannotContinueContainer.SetActive (false);
			}
		}

		/// <summary>
		/// Debug helper; marks cheat use and adds one step without the red low-step colouring.
		/// </summary>
		public void OnCheatAddStepButtonClick ()
		{
			UserService.UpdateUsedCheat ();
			_remainSteps++;
			AttemptCountText.text = _remainSteps.ToString ();
		}

		public void OnCheatRefreshButtonClick ()
		{
			UserService.UpdateUsedCheat ();
			GenerateNewPattern ();
		}

		public void OnIngredient1ButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			// Pattern hints are ignored once the round is over.
			if (_remainSteps == 0 || _remainItemCount == 0) {
				return;
			}
			ShowPatternContainer (_ingredientList [0].Ingredient);
		}
		
		public void OnIngredient2ButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			if (_remainSteps == 0 || _remainItemCount == 0) {
				return;
			}
			ShowPatternContainer (_ingredientList [1].Ingredient);
		}
		
		public void OnClosePatternContainerClick ()
		{
			SoundManager.PlayButtonGeneral ();
			PatternContainer.gameObject.SetActive (false);
		}

		/// <summary>
		/// The skip-video cheat grants the retry directly. With no ad service or no ad ready, the
		/// no-ads panel opens instead. _adsWatched is set before the ad plays, so further taps in
		/// the same round do nothing; the ad's completion callback grants the steps if it played.
		/// </summary>
		public void OnVideoRetryButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			if (UserService.CheatSkipVideo) {
				HandleAdsWatched ();
				return;
			}
			if (AdsService == null || !AdsService.HasAds (ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey)) {
				ViewManager.NoAdsPanelView.Show (true);
				ViewManager.NoAdsPanelView.Init ();
			} else if (!_adsWatched) {
				UserService.TrackStats ("shopgacha_addstep_video", "yes", string.Empty, string.Empty);
				_adsWatched = true;
				SoundManager.Pause ();
				AdsService.PlayAd (ProjectApplicationDetails.CurrentDetails.DefaultAdZoneKey, delegate(bool played) {
					SoundManager.Resume ();
					if (played) {
						HandleAdsWatched ();
					}
				});
			}
		}

		/// <summary>
		/// Grants RetryStep extra steps and sets _retried so OnGameFinished will not offer a retry
		/// again this round. It also restarts the video cooldown, which the subscription from Init
		/// reflects on the button.
		/// </summary>
		private void HandleAdsWatched ()
		{
			UserService.UpdateAchievementAmount ("WatchVideo", 1);
			_retried = true;
			_remainSteps += _userShopGacha.ShopGacha.RetryStep;
			AttemptCountText.text = _remainSteps.ToString ();
			RetryContainer.SetActive (false);
			UserService.ResetVideoRetryRecoverTime ();
		}

		/// <summary>
		/// The spend and the step grant both happen inside the callback passed to
		/// CheckCanSpendCurrency. This path leaves _adsWatched false, so the results record the
		/// currency key, and it leaves the video cooldown unchanged.
		/// </summary>
		public void OnGemRetryButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			ViewManager.CheckCanSpendCurrency (_userShopGacha.ShopGacha.RetryCurrencyType, _userShopGacha.ShopGacha.RetryCurrencyAmount, delegate {
				UserService.SpendCurrency (_userShopGacha.ShopGacha.RetryCurrencyType, _userShopGacha.ShopGacha.RetryCurrencyAmount);
				_retried = true;
				_remainSteps += _userShopGacha.ShopGacha.RetryStep;
				AttemptCountText.text = _remainSteps.ToString ();
				RetryContainer.SetActive (false);
			});
		}

		/// <summary>
		/// Declining the retry is tracked as a "no" and goes straight to the results.
		/// </summary>
		public void OnCloseRetryButtonClick ()
		{
			SoundManager.PlayButtonGeneral ();
			UserService.TrackStats ("shopgacha_addstep_video", "no", string.Empty, string.Empty);
			RetryContainer.gameObject.SetActive (false);
			StartCoroutine (ShowResultAnimation ());
		}

		/// <summary>
		/// Closing also closes the shop panel, and starts the PreChallengeDialog tutorial if it has
		/// never run.
		/// </summary>
		public override void Close ()
		{
			base.Close ();
			ViewManager.ShopPanelView.Close ();

			if (!UserService.IsTutorialStarted ("PreChallengeDialog") && !UserService.IsTutorialFinished ("PreChallengeDialog")) {
				UserService.CheckStartTutorial ("PreChallengeDialog");
			}
		}
		
		public void OnConfirmResultButtonClick ()
		{
			// Ignored until the FinishDialog tutorial is done; Close runs as the callback of the
			// scene-switch overlay.
			if (UserService.IsTutorialFinished ("FinishDialog")) {
				SoundManager.PlayButtonGeneral ();
				ViewManager.GameOverlayView.ShowSwitchSceneOverlay (Close, "Kitchen", false);
			}
		}
		
		public void OnRestartButtonClick ()
		{
			// Restart is allowed only after the FinishDialog tutorial, just like confirm.
			if (UserService.IsTutorialFinished ("FinishDialog")) {
				SoundManager.PlayButtonGeneral ();
				ResultContainer.SetActive (false);
				StartCoroutine (RestartAnimation ());
			}
		}
		
		/// <summary>
		/// Fades the grid, hides every tile, then puts the animator on its idle frame before
		/// GenerateNewPattern resets the round and starts the shuffle transition.
		/// </summary>
		private IEnumerator RestartAnimation ()
		{
			ViewManager.GameOverlayView.ShowBlocker ();
			ItemGrid.DOFade (0, 0.1f);
			yield return new WaitForSecondsRealtime (0.2f);
			foreach (ShopGachaTileView tileView in _tileViewList) {
				tileView.PlayHideAnimation ();
			}
			yield return new WaitForSecondsRealtime (0.5f);
			TileSuffleAnimator.gameObject.SetActive (true);
			TileSuffleAnimator.PlayAnimation ("Idle");
			GenerateNewPattern ();
		}
	}
}
