/*
 * Listen fires the pause signal with true, wires the view's controls and draws the settings;
 * Unlisten unwires them and fires false. Every control changes GameSettings and redraws the whole
 * view from it. Saving happens only on Close, which then fires OnBack to leave the window.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Setting.Models;
using Survival.Signals;
using Survival.Views;
using UnityEngine;

namespace Survival.Windows
{
    /// <summary>
    /// The pause window: the game is paused while it is open, and it changes the settings, which
    /// are saved when it closes.
    /// </summary>
    public class PauseManager : AbstractWindowManager
    {
        private readonly UIPauseView _view;
        private readonly GameSettings _settings;
        private readonly Pause _pause;
        private readonly OnBack _onBack;

        public PauseManager(UIPauseView view, GameSettings settings, Pause pause, OnBack onBack) : base(view)
        {
            _view = view;
            _settings = settings;
            _pause = pause;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _pause.Fire(true);
            _view.Listen(Close, OnVolume, OnSensitivity, OnLanguage, OnVibration, OnGraphics);
            Refresh();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _pause.Fire(false);
        }

        private void Close()
        {
            _settings.Save();
            _onBack.Fire();
        }

        private void OnVolume(float step)
        {
            // Clamped to 0..1, so volume 0.9 with step 0.2 gives 1, not 1.1.
            _settings.Volume = Mathf.Clamp(_settings.Volume + step, 0, 1);
            Refresh();
        }

        private void OnSensitivity(float step)
        {
            // Kept within 0.1..2, so it never reaches zero; 0.2 with step -0.3 gives 0.1.
            _settings.Sensitivity = Mathf.Clamp(_settings.Sensitivity + step, 0.1f, 2);
            Refresh();
        }

        private void OnLanguage()
        {
            _settings.NextLanguage();
            Refresh();
        }

        /// <summary>
        /// Switching the vibration on vibrates once to show it.
        /// </summary>
        private void OnVibration()
        {
            _settings.SetVibration();
            _settings.HandleVibration();
            Refresh();
        }

        private void OnGraphics()
        {
            _settings.SetGraphics();
            Refresh();
        }

        private void Refresh()
        {
            // The language is passed to the view as its ToString text.
            _view.Show(_settings.Volume, _settings.Sensitivity, _settings.Language.ToString(), _settings.Vibration, _settings.Graphics);
        }
    }
}
