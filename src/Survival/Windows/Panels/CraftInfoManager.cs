/*
 * Shows the focused crafting recipe: its result's icon and localized name, and each ingredient
 * with the count the container holds against the count needed. It redraws on RecipesManager's
 * Focused event, which fires on every focus change and after a craft. Listen also draws the
 * current recipe at once, so the panel is filled before any event arrives.
 */
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Survival.Interfaces;
using Survival.Views;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The focused recipe's result and each ingredient with the amount the inventory holds.
    /// </summary>
    public class CraftInfoManager : IPanel, ICrafting
    {
        private readonly UICraftInfoPanel _view;
        private readonly RecipesManager _recipes;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private readonly Items _items;

        public CraftInfoManager(UICraftInfoPanel view, RecipesManager recipes, StackContainer container, LocalizationManager localization, Items items)
        {
            _view = view;
            _recipes = recipes;
            _container = container;
            _localization = localization;
            _items = items;
        }

        public string Uid => "CraftInfo";

        public void Attach(Transform parent) => _view.Attach(parent);
        public void Detach() => _view.Detach();

        public void Listen()
        {
            _recipes.Focused += Show;
            Show(_recipes.Current);
        }

        public void Unlisten()
        {
            _recipes.Focused -= Show;
        }

        private void Show(Recipe recipe)
        {
            var result = recipe.Result.Thing.Uid;
            // Each ingredient reads "Name held/needed", so a recipe needing 3 wood and 2 stone,
            // with 1 wood and 5 stone held, gives "Wood 1/3, Stone 5/2" with localized names.
            _view.Show(_items.Get(recipe.Result.Thing).Icon, _localization.Get(result, "Name"), string.Join(", ",
                recipe.Ingredients.Select(x => $"{_localization.Get(x.Thing.Uid, "Name")} {_container.Count(x.Thing)}/{x.Amount}")));
        }
    }
}
