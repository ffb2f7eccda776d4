/*
 * Holds the recipe list and the focused index; the view reports focus changes and craft requests,
 * and Focused tells other panels after either. Crafting checks that every ingredient is held in
 * its amount and that the result fits, then removes the ingredients and puts the result in. The
 * index is kept across Unlisten, so reopening shows the same recipe.
 */
using System;
using System.Linq;
using Acme.Gui.Interfaces;
using Containers.Controllers;
using Survival.Interfaces;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The crafting recipes: one is focused, and crafting it takes its ingredients from the
    /// inventory and puts its result in.
    /// </summary>
    public class RecipesManager : IPanel, ICrafting
    {
        private readonly UIRecipesPanel _view;
        private readonly Recipe[] _recipes;
        private readonly StackContainer _container;
        private int _focused;

        /// <summary>
        /// Starts with an empty handler, so it can be raised with no subscribers.
        /// </summary>
        public event Action<Recipe> Focused = x => { };

        public RecipesManager(UIRecipesPanel view, Recipes recipes, StackContainer container)
        {
            _view = view;
            _recipes = recipes.All;
            _container = container;
        }

        public string Uid => "Recipes";
        /// <summary>
        /// Needs a non-empty recipe list: with none, index 0 is out of range.
        /// </summary>
        public Recipe Current => _recipes[_focused];

        public void Attach(Transform parent) => _view.Attach(parent);
        public void Detach() => _view.Detach();

        public void Listen()
        {
            _view.Listen(_recipes, Focus, Craft);
            Focus(_focused);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Focuses the recipe of that result; an unknown one leaves the focus as it is.
        /// </summary>
        public void FocusOnRecipie(string recipe)
        {
            var index = Array.FindIndex(_recipes, x => x.Uid == recipe);
            Focus(index >= 0 ? index : _focused);
        }

        private bool CanCraft(Recipe recipe)
        {
            return recipe.Ingredients.All(x => _container.Count(x.Thing) >= x.Amount)
                   && _container.IsEnoughSpace(recipe.Result.Thing, recipe.Result.Amount);
        }

        private void Focus(int index)
        {
            _focused = index;
            _view.Show(_recipes, _focused);
            Focused(Current);
        }

        private void Craft()
        {
            var recipe = Current;
            if (!CanCraft(recipe))
            {
                return;
            }

            foreach (var ingredient in recipe.Ingredients)
            {
                // Remove takes one unit per call, so 3 wood means three calls.
                for (var i = 0; i < ingredient.Amount; i++)
                {
                    _container.Remove(ingredient.Thing);
                }
            }

            _container.Put(recipe.Result.Thing, recipe.Result.Amount);
            // Raised again after crafting so listeners such as the craft info panel redraw the new
            // counts.
            Focused(recipe);
        }
    }
}
