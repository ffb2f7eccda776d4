using System;
using Containers;
using Other.UISupport;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// The cells of one storage, each a button with an icon and a text of the thing and its count;
    /// the selected cell is marked with a star. A filled cell can be dragged onto another cell,
    /// where the drop is a click.
    /// </summary>
    public class UICells : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [SerializeField] private Button[] _buttons;
        [SerializeField] private Image[] _icons;
        [SerializeField] private Text[] _counts;

        private IStorage _storage;
        private Action<int, IStorage> _onClick;
        private Action<int, IStorage> _onDrag;
        private UIDragItem _dragItem;

        public void Set(IStorage storage)
        {
            _storage = storage;
            Refresh();
        }

        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag = null, UIDragItem dragItem = null)
        {
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
            for (var i = 0; i < _buttons.Length; i++)
            {
                var index = i;
                _buttons[i].onClick.AddListener(() => onClick(index, _storage));
            }
        }

        public void Unlisten()
        {
            foreach (var button in _buttons)
            {
                button.onClick.RemoveAllListeners();
            }
        }

        public void Lock(int index, bool locked)
        {
            _buttons[index].interactable = !locked;
        }

        /// <summary>
        /// The drag goes on only when the drag handler selected the cell; else no drop follows.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            var index = Array.FindIndex(_buttons, x => x.gameObject == eventData.pointerPress);
            if (_onDrag != null && index >= 0 && _buttons[index].interactable)
            {
                _onDrag(index, _storage);
                if (_storage.Selected == _storage.Cells[index])
                {
                    _dragItem.Show(_icons[index].sprite);
                    return;
                }
            }

            eventData.pointerDrag = null;
        }

        public void OnDrag(PointerEventData eventData) => _dragItem.transform.position = eventData.position;
        public void OnEndDrag(PointerEventData eventData) => _dragItem.Show(null);

        public void OnDrop(PointerEventData eventData)
        {
            var index = Array.FindIndex(_buttons, x => x.gameObject == eventData.pointerEnter);
            if (_onClick != null && index >= 0 && _buttons[index].interactable)
            {
                _onClick(index, _storage);
            }
        }

        public void Refresh()
        {
            for (var i = 0; i < _buttons.Length; i++)
            {
                var cell = i < _storage.Length ? _storage.Cells[i] : null;
                var thing = cell?.Thing;
                _buttons[i].gameObject.SetActive(cell != null);
                _icons[i].sprite = thing != null ? UISupport.GetSprite(thing.Icon) : null;
                _counts[i].text = thing != null ? $"{thing.Uid} {cell.Quantity}{(cell == _storage.Selected ? " *" : "")}" : string.Empty;
            }
        }
    }
}
