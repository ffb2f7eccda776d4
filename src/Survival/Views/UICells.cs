using System;
using Containers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// The cells of one storage, each a button with an icon and a text of the thing and its count;
    /// the selected cell is marked with a star.
    /// </summary>
    public class UICells : MonoBehaviour
    {
        [SerializeField] private Button[] _buttons;
        [SerializeField] private Image[] _icons;
        [SerializeField] private Text[] _counts;

        private IStorage _storage;

        public void Set(IStorage storage)
        {
            _storage = storage;
            Refresh();
        }

        public void Listen(Action<int, IStorage> onClick)
        {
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
