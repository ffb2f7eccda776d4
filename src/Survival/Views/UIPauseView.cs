/*
 * Forwards the pause window's button presses to callbacks and shows the current settings in one
 * text. The volume and sensitivity buttons pass a signed step rather than a new value, so applying
 * it is up to the caller. The text changes only when Show is called again.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// The pause window with the settings: volume and sensitivity steps, the language, and the
    /// vibration and graphics toggles.
    /// </summary>
    public class UIPauseView : AbstractWindowView
    {
        [SerializeField] private Button _close;
        [SerializeField] private Button _volumeDown;
        [SerializeField] private Button _volumeUp;
        [SerializeField] private Button _sensitivityDown;
        [SerializeField] private Button _sensitivityUp;
        [SerializeField] private Button _language;
        [SerializeField] private Button _vibration;
        [SerializeField] private Button _graphics;
        [SerializeField] private Text _values;

        public void Listen(Action onClose, Action<float> onVolume, Action<float> onSensitivity, Action onLanguage, Action onVibration, Action onGraphics)
        {
            _close.onClick.AddListener(() => onClose());
            // Down sends -0.1 and up sends +0.1, so pressing up three times asks for a total
            // change of +0.3.
            _volumeDown.onClick.AddListener(() => onVolume(-0.1f));
            _volumeUp.onClick.AddListener(() => onVolume(0.1f));
            _sensitivityDown.onClick.AddListener(() => onSensitivity(-0.1f));
            _sensitivityUp.onClick.AddListener(() => onSensitivity(0.1f));
            _language.onClick.AddListener(() => onLanguage());
            _vibration.onClick.AddListener(() => onVibration());
            _graphics.onClick.AddListener(() => onGraphics());
        }

        public void Unlisten()
        {
            // Covers the same eight buttons that Listen wires. RemoveAllListeners drops only
            // listeners added in code, not those set in the Inspector.
            foreach (var button in new[] { _close, _volumeDown, _volumeUp, _sensitivityDown, _sensitivityUp, _language, _vibration, _graphics })
            {
                button.onClick.RemoveAllListeners();
            }
        }

        public void Show(float volume, float sensitivity, string language, bool vibration, bool graphics)
        {
            // Volume and sensitivity print with one decimal, so 0.5 shows "0.5" and 1 shows "1.0".
            // The graphics flag is labelled CellShader.
            _values.text = $"Volume {volume:0.0} Sensitivity {sensitivity:0.0} {language} Vibration {(vibration ? "on" : "off")} CellShader {(graphics ? "on" : "off")}";
        }
    }
}
