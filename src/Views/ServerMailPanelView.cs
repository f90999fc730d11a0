/*
 * Runs the mailbox panel: it fetches the server mail list, builds one row per pending refund and
 * per mail, and removes rows as the player collects them. Rows come from a queue-based pool
 * parented under CacheElementObject and go back to it, so opening the panel again reuses the same
 * objects. _list holds the rows on screen and drives the count label and the has-mail flag. Close
 * must run before the next Init so that _list starts empty.
 */
using Melsatra;
using Melsatra.Log;
using Melsatra.MailService;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using QUARENEX.Business;
using QUARENEX.Services;

namespace QUARENEX.Views
{
    public class ServerMailPanelView : BasePanelView
    {
        private ServerMailService _ServerMailService;

        /// <summary>
        /// Resolved through SC on first access and kept in the field afterwards.
        /// </summary>
        public ServerMailService ServerMailService
        {
            get
            {
                if (_ServerMailService == null)
                {
                    _ServerMailService = SC.Resolve<ServerMailService>();
                }
                return _ServerMailService;
            }
        }

        public Text MailCountText;

        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public RectTransform CacheElementObject;

        /// <summary>
        /// Used here only as the denominator shown in the count label.
        /// </summary>
        public const int MAX_MAIL_COUNT = 30;

        private List<ServerMailElementView> _list = new List<ServerMailElementView>();
        private Queue<ServerMailElementView> _cacheQueue = new Queue<ServerMailElementView>();

        /// <summary>
        /// Rows are built inside the GetMailList callback, refunds first and then mails in server
        /// order, and the loading text is cleared only there. The scroll content is reset to the
        /// top and the language is refreshed at once. RefreshLanguage runs again in the callback so
        /// the new rows get localized text.
        /// </summary>
        public void Init()
        {
            ViewManager.ShowLoadingText(true);
            ServerMailService.GetMailList(delegate(List<MailInfo> mailInfoList) {
                foreach (UserRefund userRefund in UserService.GetUserRefundList())
                {
                    ServerMailElementView serverMailElement = GetCacheElement();
                    // SetParent keeps world scale by default, so the local scale is reset to one
                    // after moving the row into the grid.
                    serverMailElement.transform.SetParent(ElementGrid.transform);
                    serverMailElement.transform.localScale = Vector3.one;
                    serverMailElement.Init(userRefund);
                    _list.Add(serverMailElement);
                }
                for (int i = 0; i < mailInfoList.Count; ++i)
                {
                    ServerMailElementView serverMailElement = GetCacheElement();
                    serverMailElement.transform.SetParent(ElementGrid.transform);
                    serverMailElement.transform.localScale = Vector3.one;
                    serverMailElement.Init(mailInfoList[i]);
                    _list.Add(serverMailElement);
                }
                UpdateMailCount();
                ViewManager.ShowLoadingText(false);
                RefreshLanguage();
            }, false);

            RectTransform tmp = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            tmp.anchoredPosition = new Vector2(tmp.anchoredPosition.x, 0);
            RefreshLanguage();
        }

        /// <summary>
        /// For example, two refunds and three mails give "5 / 30". The flag passed to
        /// UpdateHasServerMail turns false once the last row is collected.
        /// </summary>
        private void UpdateMailCount()
        {
            MailCountText.text = string.Format("{0} / {1}", _list.Count, MAX_MAIL_COUNT);
            UserService.UpdateHasServerMail(_list.Count>0, false);            
        }

        private void CacheElement(ServerMailElementView view)
        {
            view.transform.SetParent(CacheElementObject.transform);
            view.transform.localPosition = Vector3.zero;
            _cacheQueue.Enqueue(view);
        }

        /// <summary>
        /// A pooled row is detached from the cache container before use. A new row is instantiated
        /// from ElementPrefab only when the queue is empty.
        /// </summary>
        private ServerMailElementView GetCacheElement()
        {
            if (_cacheQueue.Count > 0)
            {
                ServerMailElementView view = _cacheQueue.Dequeue();
                view.transform.SetParent(null);
                return view;
            }
            GameObject element = Instantiate(ElementPrefab);
            element.transform.localScale = Vector3.one;
            return element.GetComponent<ServerMailElementView>();
        }

        /// <summary>
        /// The row is removed only after the server answers. A non-null mail in the callback grants
        /// its first reward and returns the row to the pool, while a null result leaves the row
        /// listed. The reward is read from the mail the server returns, not from the row's copy.
        /// </summary>
        public void CollectMail(ServerMailElementView view)
        {
            ViewManager.ShowLoadingText(true);
            MailService.Instance.RemoveMail(view.MailInfo.MailId, delegate(MailInfo mailInfo) {
                if (mailInfo != null)
                {
                    if (mailInfo.RewardList.Count > 0)
                    {
                        CollectMailReward(mailInfo.RewardList[0]);
                    }

                    CacheElement(view);
                    _list.Remove(view);
                    UpdateMailCount();
                }
                else
                {
                    Debug.Log("mail info is null maybe server problem");
                }
                ViewManager.ShowLoadingText(false);
            });
        }

        /// <summary>
        /// Credits the currency that matches RewardType with the value cast to int, and shows the
        /// earn panel with the same amount. A null reward or an unknown type grants nothing.
        /// </summary>
        private void CollectMailReward(MailRewardInfo mailRewardInfo)
        {
            if (mailRewardInfo == null)
            {
                return;
            }

            switch (mailRewardInfo.RewardType)
            {
                case "coin":
                    UserService.EarnCoin((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init("Coin", (int)mailRewardInfo.RewardValue);
                    break;

                case "cash":
                    UserService.EarnCash((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init("Cash", (int)mailRewardInfo.RewardValue);
                    break;

                case "gem":
                    UserService.EarnGem((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init("Gem", (int)mailRewardInfo.RewardValue);
                    break;

                case "magic_powder":
                    UserService.EarnMagicPowder((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init("MagicPowder", (int)mailRewardInfo.RewardValue);
                    break;
            }
        }

        /// <summary>
        /// Refunds need no server round trip. The earn panel shows the item's unlock price, then
        /// ApplyUserRefund runs while view.UserRefund is still set. Only after that is the row
        /// pooled and dropped from the list.
        /// </summary>
        public void CollectUserRefund(ServerMailElementView view)
        {
            switch (view.UserRefund.RefundType)
            {
                case "Tool":
                    Tool tool = UserService.GetTool(view.UserRefund.RefundReferenceId);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init(tool.UnlockType, tool.UnlockRequireAmount);
                    break;

                case "Customization":
                    Customization customization = UserService.GetCustomization(view.UserRefund.RefundReferenceId);
                    ViewManager.EarnPanelView.Show();
                    ViewManager.EarnPanelView.Init(customization.UnlockType, customization.UnlockCurrencyAmount);
                    break;
            }
            UserService.ApplyUserRefund(view.UserRefund);

            CacheElement(view);
            _list.Remove(view);
            UpdateMailCount();   
        }

        public override void Close()
        {
            // Every row goes back to the pool before the list is cleared, so the next Init can
            // reuse them instead of instantiating new ones.
            for (int i = 0; i < _list.Count; ++ i)
            {
                CacheElement(_list[i]);
            }
            _list.Clear();
            base.Close();
        }

        public override void RefreshLanguage()
        {
            foreach (ServerMailElementView serverMailElementView in _list)
            {
                serverMailElementView.RefreshLanguage();
            }

            base.RefreshLanguage();
        }
    }
}
