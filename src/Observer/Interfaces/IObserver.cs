/*
 * A read-only observed value with a uid and an Update event that carries a value.
 */
using System;

namespace Observer.Interfaces
{
    public interface IObserver<T>
    {
        string Uid { get; }
        T Value { get; }

        event Action<T> Update;
    }
}
