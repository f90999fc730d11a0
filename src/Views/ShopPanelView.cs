/*
 * Drives the main shop screen: a grid of ingredient offers that refreshes on a shared timer, and
 * the normal gacha entry with its energy counter and a gem-priced energy refill popup. Init runs
 * on every opening but builds the offer views only once. It then refills them from the current
 * slot list and subscribes to the refresh timer and to the gacha's energy and energy timer,
 * calling each handler once right away so the labels start correct. Tapping the gacha opens
 * ShopGachaPanelView for gacha id 1 unless ingredient storage is full.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using QUARENEX.Business;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Views
{
    public class ShopPanelView : BasePanelView
    {
        private UserData _userData;
        private UserShopGacha _normalShopGacha;

        private List<UserShopSlot> _userShopSlotList;
        private List<ShopBuyElementView> _elementList = new List<ShopBuyElementView>();

        public ScrollRect ScrollRect;
        public NpcAnimator NpcAnimator;

        public Text ShopBuyRemainTimeText;
        public Text NormalGachaEnergyText;
        public Text NormalGachaRemainTimeText;
        public Button NormalGachaButton;
        public Button NormalRefillEnergyButton;

        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public GameObject RefillContainer;
        public Image RefillBlocker;
        public GameObject RefillContent;
        public Text RefillGachaCountText;
        public Button RefillEnergyButton;
        public Text RefillEnergyGemText;

        private bool _inited;
        private int _refillEnergyGem;
        private UserShopGacha _refillShopGacha;

        public void Init()
        {
            SoundManager.PlayMusic("BG_shop");
            UserService.ResetShowShopRefreshed();

            // The element views are instantiated only on the first Init and reused on later
            // openings, so the slot list is assumed not to grow between openings.
            if (!_inited)
            {
                _inited = true;
                _elementList = UserService.UserShopSlotList.Select(x => CreateElementView(x)).ToList();

                _userData = UserService.UserData;
                _normalShopGacha = UserService.GetUserShopGacha(1);
            }

            if (!UserService.IsTutorialFinished("ShopKeeperDialog"))
            {
                UserService.CheckStartTutorial("ShopKeeperDialog");
            }

            // The shopkeeper NPC is hidden while the ShopKeeperDialog tutorial is running.
            NpcAnimator.gameObject.SetActive(!UserService.IsTutorialStarted("ShopKeeperDialog"));

            _userShopSlotList = UserService.UserShopSlotList;
            UpdateElementList();

            AddDisposable(PropertyWeakSubscription.Subscribe(_userData, () => _userData.ShopBuyRefreshRemainTime, OnShopBuyRefreshRemainTimeChanged));
            OnShopBuyRefreshRemainTimeChanged();

            AddDisposable(PropertyWeakSubscription.Subscribe(_normalShopGacha, () => _normalShopGacha.Energy, OnNormalGachaEnergyChanged));
            OnNormalGachaEnergyChanged();

            AddDisposable(PropertyWeakSubscription.Subscribe(_normalShopGacha, () => _normalShopGacha.EnergyRefreshRemainTime, OnNormalGachaRemainTimeChanged));
            OnNormalGachaRemainTimeChanged();

            RefillContainer.SetActive(false);

            RefreshLanguage();

            // The scroll rect is toggled 0.1 s later, and Invoke finds the method by its name, so
            // renaming DisableScrollRect breaks this call without any error.
            Invoke("DisableScrollRect", 0.1f);
        }

        public void DisableScrollRect()
        {
            ScrollRect.enabled = !UserService.IsTutorialStarted("ShopKeeperDialog");
        }

        public ShopBuyElementView CreateElementView(UserShopSlot userShopSlot)
        {
            var viewGameObject = Instantiate(ElementPrefab, ElementGrid.transform);
            var view = viewGameObject.GetComponent<ShopBuyElementView>();
            view.Init(userShopSlot);
            return view;
        }

        public void UpdateElementList()
        {
            // Views and slots are paired by index, so _elementList must hold at least as many
            // views as there are slots.
            for (var i = 0; i < _userShopSlotList.Count; i++)
            {
                _elementList[i].Init(_userShopSlotList[i]);
            }
        }

        public void OnShopBuyRefreshRemainTimeChanged()
        {
            ShopBuyRemainTimeText.text = string.Format(UserService.GetUIText("RefreshInText"), Converters.UnitTimerText(_userData.ShopBuyRefreshRemainTime));

            // Timer just update
            if (_userData.ShopBuyRefreshRemainTime == UserService.GetShopBuyRefreshTime())
            {
                // A remaining time equal to the full refresh period means the offers have just
                // been renewed, so every element is re-initialized with its new slot.
                UpdateElementList();
            }
        }

        public void OnNormalGachaEnergyChanged()
        {
            // Shown as current over maximum, for example 3/5.
            NormalGachaEnergyText.text = _normalShopGacha.Energy.ToString() + "/" + _normalShopGacha.MaxEnergy.ToString();

            // With energy left, the gacha button shows and the count is green, and the countdown
            // shows only below maximum (hidden at 5/5). An open refill popup for this gacha closes
            // itself once energy returns.
            if (_normalShopGacha.Energy > 0)
            {
                NormalGachaButton.gameObject.SetActive(true);
                NormalRefillEnergyButton.gameObject.SetActive(false);
                NormalGachaEnergyText.color = new Color32(116, 237, 95, 255);
                NormalGachaRemainTimeText.gameObject.SetActive(_normalShopGacha.Energy < _normalShopGacha.MaxEnergy);

                if (RefillContainer.activeSelf && _refillShopGacha != null && _refillShopGacha.ShopGachaId == 1)
                {
                    RefillContainer.SetActive(false);
                }
            }
            else
            {
                // At zero energy the refill button replaces the gacha button, the countdown is
                // always shown and the count turns red.
                NormalGachaButton.gameObject.SetActive(false);
                NormalRefillEnergyButton.gameObject.SetActive(true);
                NormalGachaRemainTimeText.gameObject.SetActive(true);
                NormalGachaEnergyText.color = Color.red;
            }
        }

        public void OnNormalGachaRemainTimeChanged()
        {
            NormalGachaRemainTimeText.text
                = string.Format(UserService.GetUIText("EnergyRemainTimeText"), Converters.TimerText(_normalShopGacha.EnergyRefreshRemainTime));
        }

        public override void Close()
        {
            // The element views' own subscriptions are released before the panel closes.
            foreach (var view in _elementList)
            {
                view.ClearDisposables();
            }
            SoundManager.PlayMusic("BG_kitchen");
            base.Close();
        }

        public void OnNormalGachaButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // When no more ingredients can be earned, the full-storage panel opens instead of the
            // gacha.
            if (!UserService.CanEarnIngredient())
            {
                ViewManager.IngredientFullPanelView.Show();
                ViewManager.IngredientFullPanelView.Init();
            }
            else
            {   
                if (UserService.IsTutorialStarted("NormalGachaArrow"))
                {
                    UserService.CheckFinishTutorial("NormalGachaArrow");
                }
                
                if (UserService.IsTutorialFinished("FinishDialog"))
                {
                    UserService.TrackFirstOpenStats("firstopen_shopgacha");
                }
                
                // Show is called before Init, the same order used for the other panels opened
                // here.
                ViewManager.ShopGachaPanelView.Show();
                ViewManager.ShopGachaPanelView.Init(_normalShopGacha);
            }
        }

        public void OnNormalOpenRefillButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            UpdateRefillContainer(_normalShopGacha);
            StartCoroutine(ShowRefillAnimation());
        }

        /// <summary>
        /// Fades in a 60% black blocker over 0.15 s and waits 0.5 real seconds. It then pops the
        /// content from 0.95 to 0.98 scale with an OutBack ease over 0.2 s and settles it at 1 over
        /// 0.1 s. The waits and the content tweens use unscaled time, so they run even when
        /// timeScale is 0.
        /// </summary>
        private IEnumerator ShowRefillAnimation()
        {
            float duration = 0.2f;
            RefillContainer.SetActive(true);
            RefillBlocker.color = new Color(0f, 0f, 0f, 0f);
            RefillContent.SetActive(false);
            RefillContainer.SetActive(true);
            RefillContent.transform.localScale = Vector3.one * 0.95f;
            RefillBlocker.DOColor(new Color(0f, 0f, 0f, 0.6f), 0.15f);

            yield return new WaitForSecondsRealtime(0.5f);

            RefillContent.gameObject.SetActive(true);

            RefillContent.transform.DOScale(Vector3.one * 0.98f, duration).SetEase(Ease.OutBack, 5f).SetUpdate(true);
            yield return new WaitForSecondsRealtime(duration);

            RefillContent.transform.DOScale(Vector3.one, duration / 2f).SetEase(Ease.OutQuad).SetUpdate(true);
          
            yield break;
        }

        private void UpdateRefillContainer(UserShopGacha userShopGacha)
        {
            _refillShopGacha = userShopGacha;
            // Only gacha id 1 sets a price here; for any other id the count text stays as it was
            // and _refillEnergyGem keeps its last value.
            if (userShopGacha.ShopGachaId == 1)
            {
                RefillGachaCountText.text = NormalGachaEnergyText.text;
                _refillEnergyGem = UserService.GetShopGachaRefillGem(1);
            }
            RefillEnergyGemText.text = _refillEnergyGem.ToString();
        }

        public void OnRefillEnergyButtonClick()
        {
            SoundManager.PlayButtonCollect();
            // Spending and the energy reset happen only inside the callback handed to
            // CheckCanSpendCurrency, in that order, and act on the gacha stored by the last
            // UpdateRefillContainer call.
            ViewManager.CheckCanSpendCurrency("Gem", _refillEnergyGem, () =>
            {
                UserService.SpendCurrency("Gem", _refillEnergyGem);
                UserService.ResetShopGachaEnergy(_refillShopGacha);
                RefillContainer.SetActive(false);
            });
        }

        public void OnCloseRefillContainerButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            RefillContainer.SetActive(false);
        }

        public override void RefreshLanguage()
        {
            // Element views are refreshed before the base panel's text.
            foreach (var view in _elementList)
            {
                view.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
    }
}
