using System;

namespace Observer.Models
{
    /// <summary>
    /// A named value that raises Update on every SetValue while notify is on.
    /// </summary>
    public class Observable<T> : Observer.Interfaces.IObserver<T>
    {
        private readonly bool _notify;

        public Observable(string uid, bool notify)
        {
            Uid = uid;
            _notify = notify;
        }

        public string Uid { get; }
        public T Value { get; private set; }

        public event Action<T> Update;

        public void SetValue(T value)
        {
            Value = value;
            if (_notify)
            {
                Update?.Invoke(value);
            }
        }
    }
}
