/*
 * Leaves both the check and the action to Consumator, keyed on the belt's selected cell. It
 * applies only when no screen is open.
 */
using Containers.Controllers;
using Survival.Windows;

namespace Survival.Activities
{
    /// <summary>
    /// With food or a drink in hand: eats or drinks it.
    /// </summary>
    public class EatActivity : IActivity
    {
        private readonly Consumator _consumator;
        private readonly CellContainer _belt;

        public EatActivity(Consumator consumator, CellContainer belt)
        {
            _consumator = consumator;
            _belt = belt;
        }

        public string Icon => "eat";
        public int Priority => 1;

        public bool IsActual(ScreenState state)
        {
            return state == ScreenState.None && _consumator.Consumable(_belt.Storage.Selected?.Thing);
        }

        public void Act()
        {
            // Relies on IsActual having been true; with no selection this passes null.
            _consumator.Consume(_belt.Storage.Selected);
        }
    }
}
