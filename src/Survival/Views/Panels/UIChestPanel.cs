using System;
using Containers;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// A chest's cells; a locked cell has a lock whose button asks for the video that opens it.
    /// </summary>
    public class UIChestPanel : UIPanel
    {
        [SerializeField] private Text _title;
        [SerializeField] private UICells _cells;
        [SerializeField] private Button[] _locks;
        [SerializeField] private GameObject _highlight;

        public void Set(IStorage storage) => _cells.Set(storage);

        /// <summary>
        /// Every cell is locked until told otherwise.
        /// </summary>
        public void Listen(string name, Action<int, IStorage> onClick, Action<int, IStorage> onDrag, Action<int> onVideo, UIDragItem dragItem)
        {
            _title.text = name;
            _cells.Listen(onClick, onDrag, dragItem);
            for (var i = 0; i < _locks.Length; i++)
            {
                var index = i;
                _locks[i].onClick.AddListener(() => onVideo(index));
                _locks[i].gameObject.SetActive(true);
                _cells.Lock(i, true);
            }
        }

        public void Unlisten()
        {
            _cells.Unlisten();
            foreach (var button in _locks)
            {
                button.onClick.RemoveAllListeners();
            }
        }

        public void Refresh() => _cells.Refresh();

        /// <summary>
        /// Opens the lock of a cell.
        /// </summary>
        public void Deactivate(int index, bool flag)
        {
            _locks[index].gameObject.SetActive(false);
            _cells.Lock(index, false);
        }

        public void Blink() => _highlight.SetActive(true);
        public void Off() => _highlight.SetActive(false);
    }
}
