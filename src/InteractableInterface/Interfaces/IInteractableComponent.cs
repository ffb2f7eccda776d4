/*
 * A contract for a selectable component identified by a uid and a path. Listen takes a press
 * callback with two strings, and Unlisten takes no argument.
 */
using System;

namespace InteractableInterface.Interfaces
{
    public interface IInteractableComponent
    {
        string ComponentUid { get; }
        string Path { get; set; }

        bool IsCustomizedSelect { get; }
        bool IsSelected { get; set; }

        void Listen(Action<string, string> onPress);
        void Unlisten();

        void Select();
        void Deselect();
    }
}
