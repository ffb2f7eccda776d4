/*
 * Holds the respawn window's texts and buttons. Its setters write the player's dublon count and
 * the respawn price, show the dublon text, switch the tutorial hint, and disable the pay or video
 * button. Listen adds one handler per button and Unlisten removes all listeners from those three
 * buttons, so each Listen needs an Unlisten before the next, or the handlers pile up.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows
{
    /// <summary>
    /// The respawn choice: pay dublons, watch a video, or start a new game.
    /// </summary>
    public class RespawnWindowView : AbstractWindowView
    {
        [SerializeField] private Text _dublon;
        [SerializeField] private Text _price;
        [SerializeField] private Button _video;
        [SerializeField] private Button _pay;
        [SerializeField] private Button _newGame;
        [SerializeField] private GameObject _tutorial;

        public void SetPlayerDublon(int dublon) => _dublon.text = dublon.ToString();
        public void SetRespawnPrice(int price) => _price.text = price.ToString();
        public void SetDublonsVisible() => _dublon.gameObject.SetActive(true);

        public void Listen(Action onVideo, Action onDublon, Action onNewGame)
        {
            _video.onClick.AddListener(() => onVideo());
            _pay.onClick.AddListener(() => onDublon());
            _newGame.onClick.AddListener(() => onNewGame());
        }

        public void Unlisten()
        {
            _video.onClick.RemoveAllListeners();
            _pay.onClick.RemoveAllListeners();
            _newGame.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The first death shows a hint on respawning.
        /// </summary>
        public void SetTutorial() => _tutorial.SetActive(true);
        public void SetMain() => _tutorial.SetActive(false);
        /// <summary>
        /// Only disables the pay button; nothing here enables it again.
        /// </summary>
        public void BlockedDublon() => _pay.interactable = false;
        public void BlockedVideo() => _video.interactable = false;
    }
}
