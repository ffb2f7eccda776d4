/*
 * Shows health, hunger and thirst as value/maximum texts and wires the two restore buttons to one
 * callback. Listen and Unlisten work as a pair, and the caller can hide a restore button or make
 * it non-interactive.
 */
using System;
using Survival.Models;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD's statuses, with a restore button for hunger and for thirst.
    /// </summary>
    public class UIHudStatusBar : UIPanel
    {
        [SerializeField] private Text _health;
        [SerializeField] private Text _hunger;
        [SerializeField] private Text _thirst;
        [SerializeField] private UISimpleButton _hungerRestore;
        [SerializeField] private UISimpleButton _thirstRestore;

        /// <summary>
        /// Both buttons call the same callback. The RestoringType says which status is meant, and
        /// the pressed UISimpleButton is passed along so the caller can act on that button.
        /// </summary>
        public void Listen(Action<RestoringType, UISimpleButton> onRestore)
        {
            Button(_hungerRestore).onClick.AddListener(() => onRestore(RestoringType.Hunger, _hungerRestore));
            Button(_thirstRestore).onClick.AddListener(() => onRestore(RestoringType.Thirst, _thirstRestore));
        }

        public void Unlisten()
        {
            Button(_hungerRestore).onClick.RemoveAllListeners();
            Button(_thirstRestore).onClick.RemoveAllListeners();
        }

        /// <summary>
        /// A status that was never set reports its Maximum, so a fresh game shows "100/100". After
        /// SetValue(40), hunger shows "40/100".
        /// </summary>
        public void Refresh(PlayerStatus status)
        {
            _health.text = $"{status.Health.Value}/{status.Health.Maximum}";
            _hunger.text = $"{status.Hunger.Value}/{status.Hunger.Maximum}";
            _thirst.text = $"{status.Thirst.Value}/{status.Thirst.Maximum}";
        }

        public void HungerRestoringActive(bool active) => _hungerRestore.gameObject.SetActive(active);
        public void ThirstRestoringActive(bool active) => _thirstRestore.gameObject.SetActive(active);
        public void HungerRestoringLocked() => Button(_hungerRestore).interactable = false;
        public void ThirstRestoringLocked() => Button(_thirstRestore).interactable = false;

        /// <summary>
        /// Looks up the Unity Button on the UISimpleButton's object each time it is called.
        /// </summary>
        private static UnityEngine.UI.Button Button(UISimpleButton button) => button.GetComponent<UnityEngine.UI.Button>();
    }
}
