using Acme.Gui.Interfaces;

namespace Survival.Windows
{
    /// <summary>
    /// A panel of the HUD.
    /// </summary>
    public interface IHud : IPanel
    {
    }

    /// <summary>
    /// A panel of the backpack window.
    /// </summary>
    public interface IBackpack : IPanel
    {
    }
}
