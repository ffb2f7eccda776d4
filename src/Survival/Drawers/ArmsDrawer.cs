using Containers.Controllers;
using Survival.Components.Tags;
using UnityEngine;

namespace Survival.Drawers
{
    /// <summary>
    /// Shows in the hand the tool of the selected belt cell: the hand's child of the item's uid.
    /// </summary>
    public class ArmsDrawer
    {
        private readonly CellContainer _belt;

        public ArmsDrawer(CellContainer belt)
        {
            _belt = belt;
            _belt.Storage.Listen(Draw);
        }

        public GameObject Current { get; private set; }

        private void Draw()
        {
            var hand = Object.FindObjectOfType<HandTag>().transform;
            var uid = _belt.Storage.Selected?.Thing?.Uid.Uid;
            Current = hand.gameObject;
            for (var i = 0; i < hand.childCount; i++)
            {
                var tool = hand.GetChild(i).gameObject;
                tool.SetActive(tool.name == uid);
                if (tool.name == uid)
                {
                    Current = tool;
                }
            }
        }
    }
}
