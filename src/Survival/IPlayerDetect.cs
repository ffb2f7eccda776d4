/*
 * A single callback that receives a boolean result of detecting the player.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Survival
{
    public interface IPlayerDetect
    {
        void PlayerDetect(bool result);
    }
}
