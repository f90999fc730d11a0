/*
 * Shows one stored ingredient as a grid cell. Init sets the icon once, and Resubscribe refreshes
 * the rarity text and watches Quantity, so the count label updates live and the cell hides itself
 * whenever the player holds none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using Spine.Unity;
using QUARENEX.Business;

namespace QUARENEX.Views
{
    public class IngredientElementView : BaseElementView
    {
        public Image ButtonBackground;
        public Image IngredientIcon;
        public Text RarityText;
        public Text QuantityText;

        public UserIngredient UserIngredient { get; set; }

        public void Init(UserIngredient userIngredient)
        {
            UserIngredient = userIngredient;
            IngredientIcon.sprite = ViewManager.UIAtlas.GetSprite(UserIngredient.Ingredient.Icon);
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Drops earlier subscriptions first, so repeated calls do not stack duplicate quantity
            // handlers.
            ClearDisposables();
            ViewManager.UpdateRarityText(RarityText, UserIngredient.Ingredient.Rarity);
            AddDisposable(PropertyWeakSubscription.Subscribe(UserIngredient, () => UserIngredient.Quantity, OnQuantityChanged));
            OnQuantityChanged();
        }

        public void OnQuantityChanged()
        {
            QuantityText.text = UserIngredient.Quantity.ToString();
            // A quantity of zero deactivates the whole cell, so empty ingredients vanish from the
            // grid.
            gameObject.SetActive(UserIngredient.Quantity > 0);
        }
    }
}
