/*
 * A contract with a single callback that implementers run to react to being destroyed.
 */
using Other;
using UnityEngine;

namespace Construct.Intereface
{
    public interface IDestroyable
    {
        void OnDestroyed();    
    }
}
