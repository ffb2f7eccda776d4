/*
 * A map panel that exposes a world position and a boolean state setter.
 */
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Map
{
    public interface ILocation : IPanel
    {
        Vector3 GetPosition();
        void SetState(bool state);
    }
}
