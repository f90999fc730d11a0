/*
 * Drives the tool animation on one cooking spot from its UserCookSpot data. Init picks a starting
 * state (empty, cooking, cooking with magic powder, or finished), then subscribes to changes in
 * the spot's Tool and RemainTime so later changes switch the animation. Clicks and rush and
 * collect requests play one-shot animations. The UserService update for a rush or collect runs in
 * the animation's completion callback, so the data changes only after the animation has played.
 */
using System;
using QUARENEX.Business;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Views
{
    public class CookSpotView : BaseView
    {
        private UserData _userData { get; set; }

		public SpriteRenderer LockedSprite;
		public ToolAnimator ToolAnimator;

		public UserCookSpot UserCookSpot
		{
			get;
			set;
		}

		public void Init(UserCookSpot userCookSpot)
		{
			this.UserCookSpot = userCookSpot;

            // An empty spot still shows a tool, using tool 101 in the None state.
            if(UserCookSpot.Tool == null)
            {
                ToolAnimator.Init(UserService.GetTool(101), "None");
            }
            else if (UserCookSpot.RemainTime > 0)
			{
				if (UserCookSpot.WithMagicPowder)
				{
					ToolAnimator.Init(UserCookSpot.Tool, "CookBuff");
				}
				else
				{
					ToolAnimator.Init(UserCookSpot.Tool, "Cook");
				}
			}
			else
			{
				// A tool with RemainTime of 0 or less is treated as finished.
				ToolAnimator.Init(UserCookSpot.Tool, "Finish");
			}

            // The subscriptions are made after the initial state is set, so the first animation
            // comes from the branches above rather than from the handlers.
            this.AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserCookSpot, Tool>(UserCookSpot, () => UserCookSpot.Tool, OnToolChanged));
			this.AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<UserCookSpot, int>(UserCookSpot, () => UserCookSpot.RemainTime, OnRemainTimeChanged));
		}

        /// <summary>
        /// The spot is locked while DinerLevel is below its unlock level. With an unlock level of
        /// 5, level 4 shows the lock and hides the tool, and level 5 does the reverse; the two
        /// flags are always opposite.
        /// </summary>
        public void OnDinerLevelChanged()
        {
            this.LockedSprite.gameObject.SetActive(UserService.UserData.DinerLevel < UserCookSpot.CookSpot.UnlockDinerLevel);
            this.ToolAnimator.gameObject.SetActive(UserService.UserData.DinerLevel >= UserCookSpot.CookSpot.UnlockDinerLevel);
        }

		/// <summary>
		/// A newly placed tool plays Start once with its sound, then loops Cook or CookBuff
		/// depending on magic powder.
		/// </summary>
		private void OnToolChanged()
        {
            if (UserCookSpot.Tool == null)
            {
                this.ToolAnimator.PlayAnimation("None");
            }
            else
            {
                this.ToolAnimator.Init(UserCookSpot.Tool, "None");
                this.ToolAnimator.StopAnimation();
                this.ToolAnimator.PlayAnimation("Start");
                SoundManager.Play("SFX_tool_start");
                if (UserCookSpot.WithMagicPowder)
                {
                    this.ToolAnimator.AppendAnimation("CookBuff", true);
                }
                else
                {
                    this.ToolAnimator.AppendAnimation("Cook", true);
                }
            }
		}

		public void OnRemainTimeChanged()
		{
			// Only a RemainTime of exactly 0 with a tool present switches to the looping Finish
			// animation.
			if (UserCookSpot.Tool != null && UserCookSpot.RemainTime == 0)
			{
				this.ToolAnimator.StopAnimation();
				this.ToolAnimator.PlayAnimation("Finish", true);
			}
        }

        public void OnCookSpotClicked()
        {
            // Taps are ignored while a rush or collect animation plays, so the HUD popover does
            // not open mid-animation.
            if (this.ToolAnimator.CurrentAnimation == "Rush" || this.ToolAnimator.CurrentAnimation == "RushBuff")
            {
                return;
			}

			if (this.ToolAnimator.CurrentAnimation == "GachaCollect")
			{
				return;
			}

            // While cooking, a tap plays Tap once and then returns to the matching cook loop.
            if (UserCookSpot.ActionType == "Cook")
            {
                this.ToolAnimator.PlayAnimation("Tap");
                if (UserCookSpot.WithMagicPowder)
                {
                    this.ToolAnimator.AppendAnimation("CookBuff", true);
                }
                else
                {
                    this.ToolAnimator.AppendAnimation("Cook", true);
                }
            }

            ViewManager.HUDView.OnCookSpotPopoverClick(UserCookSpot);
        }

		public void PlayRushAnimation()
		{
            // Nothing happens unless the player can afford RushGem gems.
            if (this.UserService.CanSpendCurrency("Gem", this.UserCookSpot.RushGem))
            {
				// escape prevention, because setting of this tutorial refer to cook spot
				if (UserService.IsTutorialFinished("BubbleCollectArrow"))
				{
					this.UserService.SpendCurrency("Gem", this.UserCookSpot.RushGem);
				}

			    SoundManager.Play("SFX_rush");
			    this.UserService.TrackStats("cook_rush_{0}", this.UserCookSpot.RushGem.ToString(), this.UserCookSpot.Tool.ToolType.ToLower(), string.Empty);
                if (UserCookSpot.WithMagicPowder)
                {
				    // The spot is rushed in UserService only when the rush animation ends; Finish
				    // then loops.
				    this.ToolAnimator.PlayAnimation("RushBuff", false, () =>
				    {
				    	this.UserService.RushUserCookSpot(this.UserCookSpot);
				    	this.ToolAnimator.AppendAnimation("Finish", true);
				    });
                }
                else
                {
                    this.ToolAnimator.PlayAnimation("Rush", false, () =>
                    {
                        this.UserService.RushUserCookSpot(this.UserCookSpot);
                        this.ToolAnimator.AppendAnimation("Finish", true);
                    });
                }
            }
		}

        public void PlayCollectAnimation()
        {
            // Input is blocked from the start of GachaCollect. The spot is collected inside the
            // overlay callback, and the result goes straight to the recipe result panel.
            ViewManager.GameOverlayView.ShowBlocker();
            this.ToolAnimator.PlayAnimation("GachaCollect", false, () =>
            {
		        ViewManager.GameOverlayView.ShowCollectRecipeOverlay(() =>
                {
                    ViewManager.GachaRecipeResultPanelView.Show();
                    ViewManager.GachaRecipeResultPanelView.Init(UserService.CollectUserCookSpot(UserCookSpot));
                });
            });
        }
    }
}
