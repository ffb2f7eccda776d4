/*
 * Shows one button per recipe slot and labels them by their result thing. Listen hides surplus
 * buttons and wires focus and craft callbacks; since AddListener adds to the existing ones,
 * Unlisten must run before Listen is called again.
 */
using System;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The crafting recipes, one button each, and the button that crafts the focused one.
    /// </summary>
    public class UIRecipesPanel : UIPanel
    {
        [SerializeField] private Button[] _recipes;
        [SerializeField] private Text[] _names;
        [SerializeField] private Button _craft;

        public void Listen(Recipe[] recipes, Action<int> onFocus, Action onCraft)
        {
            for (var i = 0; i < _recipes.Length; i++)
            {
                // Each lambda captures its own copy of the index, not the shared loop variable.
                var index = i;
                // With 5 buttons and 3 recipes, buttons 3 and 4 are hidden but still get a
                // listener.
                _recipes[i].gameObject.SetActive(i < recipes.Length);
                _recipes[i].onClick.AddListener(() => onFocus(index));
            }

            _craft.onClick.AddListener(() => onCraft());
        }

        public void Unlisten()
        {
            foreach (var button in _recipes)
            {
                button.onClick.RemoveAllListeners();
            }

            _craft.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The focused recipe is marked with a star.
        /// </summary>
        public void Show(Recipe[] recipes, int focused)
        {
            // The loop is bounded by the shorter of the recipes and the name texts, so either
            // array may be longer.
            for (var i = 0; i < recipes.Length && i < _names.Length; i++)
            {
                // Only the label at the focused index gets " *"; a focused value outside the range
                // marks none.
                _names[i].text = recipes[i].Result.Thing + (i == focused ? " *" : string.Empty);
            }
        }
    }
}
