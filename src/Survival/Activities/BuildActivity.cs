/*
 * Offers building when the belt's selected cell holds a build-class item and the inventory has a
 * hammer. IsActual both checks and shows the preview each time it is asked. Act then asks the
 * preview to accept and, on success, takes one of that piece from the inventory.
 */
using Containers.Controllers;
using Construct.Model;
using Survival.Controllers;
using Survival.Windows;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// With a building piece in hand and a hammer in the inventory: the preview follows where the
    /// player looks, and the piece is built where the preview is right.
    /// </summary>
    public class BuildActivity : IActivity
    {
        private static readonly ThingType Hammer = new ThingType("Hammer");

        private readonly BuilderPreviewManager _preview;
        private readonly Constructions _constructions;
        private readonly CellContainer _belt;
        private readonly StackContainer _container;

        public BuildActivity(BuilderPreviewManager preview, Constructions constructions, CellContainer belt, StackContainer container)
        {
            _preview = preview;
            _constructions = constructions;
            _belt = belt;
            _container = container;
        }

        public string Icon => "build";
        public int Priority => 5;

        public bool IsActual(ScreenState state)
        {
            var piece = _belt.Storage.Selected?.Thing;
            var camera = Camera.main.transform;
            // The checks short-circuit in order. The raycast, at most 5 units along the camera's
            // forward, runs only after the cheap checks, and Show only after a hit. A failed Show
            // also counts as not actual.
            if (state == ScreenState.None && piece?.Kind == ThingClass.Build && _container.Count(Hammer) > 0
                && Physics.Raycast(camera.position, camera.forward, out var hit, 5)
                && _preview.Show(Object.FindObjectOfType<Movement>().transform.position, hit.point, _constructions.Find(piece.Uid.Uid)))
            {
                return true;
            }

            // Every failing case hides the preview, so it does not linger.
            _preview.Hide();
            return false;
        }

        public void Act()
        {
            var piece = _belt.Storage.Selected?.Thing;
            if (piece != null && _preview.Accept())
            {
                D.Log("Built", piece.Uid);
                _container.Remove(piece.Uid);
            }
        }
    }
}
