/*
 * Provides three views for the game-over screens. The first fills text fields with statistic
 * numbers. The second hosts spawned reward boxes and a restart button. The third is a single box
 * that keeps its icon and amount hidden until it is opened. Each view only passes button clicks to
 * the callbacks given through Listen.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.GameOver
{
    /// <summary>
    /// The game's statistics after death: play time, shark kills and collected items.
    /// </summary>
    public class StatisticsWindowView : AbstractWindowView
    {
        [SerializeField] private Text _heading;
        [SerializeField] private Text[] _values;
        [SerializeField] private Button _next;

        public void SetHeading(string text) => _heading.text = text;

        public void Show(long[] values)
        {
            // Values are written by index, so values must not be longer than _values.
            for (var i = 0; i < values.Length; i++)
            {
                _values[i].text = values[i].ToString();
            }
        }

        /// <summary>
        /// Each call adds another listener; Unlisten removes all of them.
        /// </summary>
        public void Listen(Action onNext) => _next.onClick.AddListener(() => onNext());
        public void Unlisten() => _next.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The reward boxes; the restart button is added once a box is open.
    /// </summary>
    public class BoxesWindowView : AbstractWindowView
    {
        [SerializeField] private Transform _content;
        [SerializeField] private Button _restart;
        [SerializeField] private GameObject _noInternet;

        public BoxView Create(BoxView prefab)
        {
            var box = Instantiate(prefab, _content);
            // childCount already counts the new box, so the first box is named Box0.
            box.name = "Box" + (_content.childCount - 1);
            return box;
        }

        public void Listen(Action onRestart) => _restart.onClick.AddListener(() => onRestart());
        public void NoInternet() => _noInternet.SetActive(true);
        public void HasInternet() => _noInternet.SetActive(false);
        public void AddButton() => _restart.gameObject.SetActive(true);
    }

    /// <summary>
    /// A box that shows its item when opened; a video box is marked.
    /// </summary>
    public class BoxView : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;
        [SerializeField] private GameObject _video;
        [SerializeField] private GameObject _lock;
        [SerializeField] private GameObject _loading;

        private int _index;
        private string _iconName;
        private string _amountText;
        private Action _onComplete;

        public bool Video { get; private set; }

        /// <summary>
        /// Set only stores what Open will show; the video marker is the only thing shown at once.
        /// </summary>
        public void Set(int index, bool video, string icon, string amountText)
        {
            _index = index;
            Video = video;
            _iconName = icon;
            _amountText = amountText;
            _video.SetActive(video);
        }

        public void Listen(Action<int> onClick, Action onComplete)
        {
            // The index is read when the click happens, so a later Set changes the index that is
            // reported.
            _button.onClick.AddListener(() => onClick(_index));
            _onComplete = onComplete;
        }

        public void Unlisten() => _button.onClick.RemoveAllListeners();

        public void Open()
        {
            _icon.sprite = UISupport.GetSprite(_iconName);
            _amount.text = _amountText;
            // Opening makes the button non-interactable, so clicks open a box only once; the
            // completion callback runs afterwards.
            _button.interactable = false;
            _onComplete?.Invoke();
        }

        public void Locked() => _lock.SetActive(true);
        public void IsLoading(bool loading) => _loading.SetActive(loading);
    }
}
