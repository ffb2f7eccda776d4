// Stand-in for Zenject (the DI framework, not served): installers and the scene context that runs them and ticks.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	public abstract class MonoInstaller : MonoBehaviour
	{
		protected DiContainer Container { get; private set; }

		public void Install(DiContainer container)
		{
			Container = container;
			InstallBindings();
		}

		public abstract void InstallBindings();
	}

	public class SceneContext : MonoBehaviour
	{
		public List<MonoInstaller> Installers = new List<MonoInstaller>();
		private List<ITickable> _tickables;

		public DiContainer Container { get; private set; }

		/// <summary>
		/// Not called on Awake here, unlike Zenject, whose SceneContext runs itself on Awake by
		/// default; before Run, nothing ticks.
		/// </summary>
		public void Run()
		{
			Container = new DiContainer();
			foreach (var installer in Installers)
			{
				installer.Install(Container);
			}
			foreach (var behaviour in FindObjectsOfType<MonoBehaviour>(true))
			{
				Container.Inject(behaviour);
			}
			Container.ResolveNonLazy();
			foreach (var initializable in Container.ResolveAll<IInitializable>())
			{
				initializable.Initialize();
			}
			_tickables = Container.ResolveAll<ITickable>();
		}

		private void Update()
		{
			if (_tickables == null)
			{
				return;
			}
			foreach (var tickable in _tickables)
			{
				tickable.Tick();
			}
		}
	}
}
