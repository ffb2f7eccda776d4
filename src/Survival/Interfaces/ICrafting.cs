using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    /// <summary>
    /// A panel of the crafting window.
    /// </summary>
    public interface ICrafting : IPanel
    {
    }
}
