/*
 * Wraps a window view and a list of panels, and passes Show, Listen and Unlisten on to each panel
 * in list order.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;

namespace Other.Editor.Mvc
{
    /// <summary>
    /// A window made of panels: showing it attaches every panel to its view and listens to them.
    /// </summary>
    public class PanelWindowManager<T> : AbstractWindowManager where T : IPanel
    {
        private readonly AbstractWindowView _view;
        private readonly List<T> _panels;

        public PanelWindowManager(AbstractWindowView view, List<T> panels) : base(view)
        {
            _view = view;
            _panels = panels;
        }

        public override void Show()
        {
            foreach (var panel in _panels)
            {
                // Panels are attached under the view's transform before base.Show runs, so they
                // are in place when the window appears.
                panel.Attach(_view.transform);
            }

            base.Show();
        }

        /// <summary>
        /// Only the panels are told to listen; the base Listen is not called.
        /// </summary>
        public override void Listen()
        {
            foreach (var panel in _panels)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
        }
    }
}
