using System.Collections.Generic;
using Observer.Models;

namespace Observer
{
    /// <summary>
    /// Keeps the scene's observables by uid, so that other systems can read them.
    /// </summary>
    public class ObserverManager
    {
        private readonly Dictionary<string, object> _observables = new Dictionary<string, object>();

        public void RegisterObservable<T>(Observable<T> observable)
        {
            _observables[observable.Uid] = observable;
        }

        public Observer.Interfaces.IObserver<T> GetObserver<T>(string uid)
        {
            return _observables.TryGetValue(uid, out var observable) ? (Observer.Interfaces.IObserver<T>) observable : null;
        }
    }
}
