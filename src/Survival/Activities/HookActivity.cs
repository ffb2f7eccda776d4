using Containers.Controllers;
using Statistics.Signals;
using Survival.Drawers;
using Survival.Windows;
using Things.Enums;
using Things.Models;

namespace Survival.Activities
{
    /// <summary>
    /// With a hook in hand: a press charges the throw and the release throws it; once it lies in
    /// the water, holding pulls it back, and what it caught goes into the inventory.
    /// </summary>
    public class HookActivity : IActivityLerp
    {
        private readonly HookDrawer _drawer;
        private readonly CellContainer _belt;
        private readonly StackContainer _container;
        private readonly StatisticsAdd _statisticsAdd;
        private bool _charging;
        private bool _thrown;
        private bool _landed;

        public HookActivity(HookDrawer drawer, CellContainer belt, StackContainer container, StatisticsAdd statisticsAdd)
        {
            _drawer = drawer;
            _belt = belt;
            _container = container;
            _statisticsAdd = statisticsAdd;
        }

        public string Icon => "hook";
        public int Priority => 3;

        public bool IsActual(ScreenState state)
        {
            var use = _belt.Storage.Selected?.Thing?.Use;
            return state == ScreenState.None && (_thrown || use == ThingUse.Hook || use == ThingUse.MetalHook);
        }

        public bool IsUse()
        {
            return _charging || _thrown;
        }

        public void Act()
        {
            if (_thrown && !_landed)
            {
                return;
            }

            if (!_thrown)
            {
                _charging = true;
                _drawer.Listen(OnCollide, Take);
            }

            _drawer.PressStart();
        }

        /// <summary>
        /// While charging, the force of the throw; while pulling, how far the hook still is.
        /// </summary>
        public float Press()
        {
            var force = _drawer.Press();
            if (_landed && force < 0.1f)
            {
                Take();
            }

            return force;
        }

        public void Release()
        {
            if (_charging)
            {
                _charging = false;
                _thrown = true;
                _drawer.Drop();
            }
            else
            {
                _drawer.StopPress();
            }
        }

        /// <summary>
        /// The pull is measured from where the hook fell.
        /// </summary>
        private void OnCollide(double distance)
        {
            _landed = true;
            _drawer.PressStart();
        }

        private void Take()
        {
            var caught = _drawer.Take();
            foreach (var uid in caught)
            {
                _container.Put(new ThingType(uid), 1);
            }

            _statisticsAdd.Fire("resource.collected.all", caught.Length);
            _drawer.HookDefaulState();
            _drawer.Unlisten();
            _thrown = false;
            _landed = false;
        }
    }
}
