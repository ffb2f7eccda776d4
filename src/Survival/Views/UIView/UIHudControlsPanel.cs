/*
 * Wires the HUD's menu buttons, action button, dublon button and both touchpads to the caller's
 * callbacks and player, and offers setters for what the HUD shows. The action button reports a
 * click and also its press and release; the press and release go through the UIPress component on
 * the same object. The screen state and the belt's visibility decide which controls are on.
 */
using System;
using Acme.Joys;
using Other.UISupport;
using Survival.Views.PrimitiveView.Models;
using Survival.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// The HUD's controls: the menu buttons, the action button with its icon and power, the pads,
    /// the dublon chest and the message of what was gained.
    /// </summary>
    public class UIHudControlsPanel : UIPanel
    {
        [SerializeField] private GameObject _buttons;
        [SerializeField] private Button _pause;
        [SerializeField] private Button _map;
        [SerializeField] private Button _backpack;
        [SerializeField] private Button _crafting;
        [SerializeField] private Button _action;
        [SerializeField] private Image _actionIcon;
        [SerializeField] private Image _power;
        [SerializeField] private Button _dublon;
        [SerializeField] private Text _dublonTime;
        [SerializeField] private GameObject _dublonDescription;
        [SerializeField] private Image _itemIcon;
        [SerializeField] private Text _itemText;
        [SerializeField] private Touchpad _move;
        [SerializeField] private Touchpad _look;

        /// <summary>
        /// Exposes the look pad so callers can reach it directly.
        /// </summary>
        public Touchpad LookTouchpad => _look;

        public void Listen(JoysPlayer player, Action onPause, Action onMap, Action onBackpack, Action onCrafting, Action onAction, Action<bool, PointerEventData> onPress, Action onDublon)
        {
            // Both pads steer the same player: the move pad sets its Move, and the look pad adds
            // to its Look.
            _move.Listen(player);
            _look.Listen(player);
            _pause.onClick.AddListener(() => onPause());
            _map.onClick.AddListener(() => onMap());
            _backpack.onClick.AddListener(() => onBackpack());
            _crafting.onClick.AddListener(() => onCrafting());
            _action.onClick.AddListener(() => onAction());
            // This assigns rather than adds, so it replaces any earlier press handler. Unlisten
            // sets it back to null.
            _action.GetComponent<UIPress>().OnPress = onPress;
            _dublon.onClick.AddListener(() => onDublon());
        }

        public void Unlisten()
        {
            foreach (var button in new[] { _pause, _map, _backpack, _crafting, _action, _dublon })
            {
                button.onClick.RemoveAllListeners();
            }

            _action.GetComponent<UIPress>().OnPress = null;
        }

        /// <summary>
        /// The menu buttons show only while the screen state is ScreenState.None.
        /// </summary>
        public void OnScreenStateChange(ScreenState state) => _buttons.SetActive(state == ScreenState.None);
        /// <summary>
        /// The action button hides together with the belt bar.
        /// </summary>
        public void OnHideBelt(bool hide) => _action.gameObject.SetActive(!hide);

        public void ShowItemGet(ItemAdd item)
        {
            _itemIcon.sprite = item.Icon;
            _itemText.text = item.Text;
        }

        public void SetDublonButton(bool active) => _dublon.gameObject.SetActive(active);
        public void ShowDublonDescription() => _dublonDescription.SetActive(true);
        public void DublonClose() => _dublonDescription.SetActive(false);
        public void SetDublonTime(string text) => _dublonTime.text = text;
        /// <summary>
        /// Unity clamps Image.fillAmount to 0..1, so 0.5 fills half the bar.
        /// </summary>
        public void SetPower(float power) => _power.fillAmount = power;

        public void SetAction(string icon)
        {
            // Comparing the current sprite's name avoids loading the sprite again on every call.
            // When there is no sprite yet, the null name differs from icon, so the sprite is
            // loaded.
            if (_actionIcon.sprite?.name != icon)
            {
                _actionIcon.sprite = UISupport.GetSprite(icon);
            }
        }
    }
}
