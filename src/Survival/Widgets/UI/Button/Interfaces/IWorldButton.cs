/*
 * A contract with a single click handler for buttons placed in the world.
 */
namespace Survival.Widgets.UI.Button.Interfaces
{
    public interface IWorldButton
    {
        void OnClick();
    }
}
