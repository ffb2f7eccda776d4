/*
 * Casting and catching run through FishingDrawer callbacks. Act registers OnCatch and Done and
 * drops the float, and the _cast flag blocks a second cast until one of them runs. A catch puts
 * one RawFish into the inventory and adds it to the collected-resources statistic, then ends the
 * cast the way Done does.
 */
using Containers.Controllers;
using Statistics.Signals;
using Survival.Drawers;
using Survival.Windows;
using Things.Enums;
using Things.Models;

namespace Survival.Activities
{
    /// <summary>
    /// With a fishing rod in hand: casts the float; a float that lands in the water catches a fish.
    /// </summary>
    public class FishingActivity : IActivity
    {
        private const string Fish = "RawFish";

        private readonly FishingDrawer _drawer;
        private readonly CellContainer _belt;
        private readonly StackContainer _container;
        private readonly StatisticsAdd _statisticsAdd;
        private bool _cast;

        public FishingActivity(FishingDrawer drawer, CellContainer belt, StackContainer container, StatisticsAdd statisticsAdd)
        {
            _drawer = drawer;
            _belt = belt;
            _container = container;
            _statisticsAdd = statisticsAdd;
        }

        public string Icon => "rod";
        public int Priority => 2;

        public bool IsActual(ScreenState state)
        {
            return state == ScreenState.None && _belt.Storage.Selected?.Thing?.Use == ThingUse.FishingRod;
        }

        public void Act()
        {
            // Presses while a cast is out do nothing.
            if (_cast)
            {
                return;
            }

            _cast = true;
            _drawer.Listen(OnCatch, Done);
            _drawer.Drop();
        }

        private void OnCatch()
        {
            _container.Put(new ThingType(Fish), 1);
            _statisticsAdd.Fire("resource.collected.all", 1);
            Done();
        }

        private void Done()
        {
            // Disables and unlistens the drawer before clearing _cast, so the next Act starts with
            // fresh callbacks.
            _drawer.Disable();
            _drawer.Unlisten();
            _cast = false;
        }
    }
}
