/*
 * Shows a fabric station's name, its recipe line and its output cells, with collect and video
 * buttons. Listen must run before ContainerListen, because ContainerListen hands the drag item
 * that Listen stored to the output cells.
 */
using System;
using System.Linq;
using Containers;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// A fabric station: its recipe, its output cells, the collect button and the video that
    /// doubles the output.
    /// </summary>
    public class UIFabricPanel : UIPanel
    {
        [SerializeField] private Text _title;
        [SerializeField] private Text _recipe;
        [SerializeField] private Button _collect;
        [SerializeField] private Button _video;
        [SerializeField] private UICells _output;

        private UIDragItem _dragItem;

        public void Listen(string name, Action onCollect, Action onVideo, UIDragItem dragItem)
        {
            _title.text = name;
            _dragItem = dragItem;
            _collect.onClick.AddListener(() => onCollect());
            _video.onClick.AddListener(() => onVideo());
        }

        public void Unlisten()
        {
            _collect.onClick.RemoveAllListeners();
            _video.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Binds the output cells to the given storage and redraws them, then wires click and drag
        /// on them.
        /// </summary>
        public void ContainerListen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage)
        {
            _output.Set(storage);
            _output.Listen(onClick, onDrag, _dragItem);
        }

        public void ContainerUnlisten(IStorage storage) => _output.Unlisten();

        /// <summary>
        /// Joins each input ingredient as "thing amount" with " + ", then does the same for the
        /// outputs after " &gt; ", giving a line of the form "A 2 + B 1 &gt; C 1".
        /// </summary>
        public void OpenCraftWindow(StationRecipe recipe)
        {
            _recipe.text = string.Join(" + ", recipe.Input.Select(x => $"{x.Thing} {x.Amount}"))
                           + " > " + string.Join(" + ", recipe.Output.Select(x => $"{x.Thing} {x.Amount}"));
        }

        public void Refresh(IStorage storage) => _output.Refresh();
        public void SetActiveCollect(bool active) => _collect.gameObject.SetActive(active);
    }
}
