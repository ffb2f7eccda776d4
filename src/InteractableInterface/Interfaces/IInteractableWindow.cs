/*
 * A contract for a window with a uid and an active flag. Listen sets an update callback, and
 * Unlisten takes no argument.
 */
using System;

namespace InteractableInterface.Interfaces
{
    public interface IInteractableWindow
    {
        string WindowUid { get; }
        bool IsActive { get; }

        void Listen(Action onUpdate);
        void Unlisten();
    }
}
