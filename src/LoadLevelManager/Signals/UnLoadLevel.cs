using Zenject;

namespace LoadLevelManager.Signals
{
    /// <summary>
    /// Fired just before the current scene is left.
    /// </summary>
    public class UnLoadLevel : Signal<UnLoadLevel>
    {
    }
}
