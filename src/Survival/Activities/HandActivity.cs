using Survival.Windows;

namespace Survival.Activities
{
    /// <summary>
    /// What applies when nothing else does: the empty hand, which does nothing.
    /// </summary>
    public class HandActivity : IActivity
    {
        public string Icon => "hand";
        public int Priority => 0;

        public bool IsActual(ScreenState state)
        {
            return true;
        }

        public void Act()
        {
        }
    }
}
