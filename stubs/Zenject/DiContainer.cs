// Stand-in for Zenject (the DI framework, not served): a small working container with bindings, scopes and injection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
	/// <summary>
	/// Binding, resolution and injection through fields, methods and constructors all run in one
	/// container. Unlike Zenject, Inject here cannot mark a property or parameter, and bindings
	/// offer no transient or cached scope.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Constructor | AttributeTargets.Method)]
	public class InjectAttribute : Attribute
	{
	}

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}

	public interface IInitializable
	{
		void Initialize();
	}

	public interface ITickable
	{
		void Tick();
	}

	public class ConcreteBinder
	{
		internal readonly Type[] Contracts;
		internal Type Concrete;
		internal Func<DiContainer, object> Method;
		internal object Instance;
		internal bool HasInstance, Single, IsNonLazy;

		internal ConcreteBinder(Type[] contracts, Type concrete)
		{
			Contracts = contracts;
			Concrete = concrete;
		}

		public ConcreteBinder To<TConcrete>()
		{
			Concrete = typeof(TConcrete);
			return this;
		}

		public ConcreteBinder FromInstance(object instance)
		{
			Instance = instance;
			HasInstance = true;
			return this;
		}

		public ConcreteBinder FromMethod<T>(Func<DiContainer, T> method)
		{
			Concrete = typeof(T);
			Method = container => method(container);
			return this;
		}

		public ConcreteBinder FromComponentInHierarchy()
		{
			Method = container => UnityEngine.Object.FindObjectsOfType<Component>(true).FirstOrDefault(Concrete.IsInstanceOfType)
				?? throw new ZenjectException("No component " + Concrete.Name + " in the scene");
			return this;
		}

		public ConcreteBinder AsSingle()
		{
			Single = true;
			return this;
		}

		public ConcreteBinder NonLazy()
		{
			IsNonLazy = true;
			return this;
		}
	}

	public class DiContainer
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private readonly List<ConcreteBinder> _bindings = new List<ConcreteBinder>();
		private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
		private readonly List<Type> _building = new List<Type>();

		public DiContainer()
		{
			Bind<DiContainer>().FromInstance(this);
		}

		public ConcreteBinder Bind<TContract>() => Bind(typeof(TContract));

		public ConcreteBinder Bind(Type contract) => Add(new[] { contract }, contract);

		public ConcreteBinder BindInterfacesTo<T>() => Add(typeof(T).GetInterfaces(), typeof(T));

		public ConcreteBinder BindInterfacesAndSelfTo<T>() => Add(typeof(T).GetInterfaces().Append(typeof(T)).ToArray(), typeof(T));

		/// <summary>
		/// Binds the signal type itself as a singleton, rather than registering it with a signal
		/// bus as Zenject does.
		/// </summary>
		public void DeclareSignal<TSignal>() => Bind<TSignal>().AsSingle();

		public T Resolve<T>() => (T)Resolve(typeof(T));

		/// <summary>
		/// With several bindings for one contract, this returns the first one bound, where Zenject
		/// throws for an ambiguous single resolve.
		/// </summary>
		public object Resolve(Type contract)
		{
			var binding = _bindings.FirstOrDefault(b => b.Contracts.Contains(contract));
			if (binding == null)
			{
				var owner = _building.Count > 0 ? _building[_building.Count - 1].Name : "Resolve";
				throw new ZenjectException("No binding for " + contract.Name + " (needed by " + owner + ")");
			}
			return Get(binding);
		}

		public List<T> ResolveAll<T>() => ResolveAll(typeof(T)).Cast<T>().ToList();

		public void Inject(object obj)
		{
			_building.Add(obj.GetType());
			try
			{
				Fill(obj);
			}
			finally
			{
				_building.RemoveAt(_building.Count - 1);
			}
		}

		internal void ResolveNonLazy()
		{
			foreach (var binding in _bindings.Where(b => b.IsNonLazy).ToList())
			{
				Get(binding);
			}
		}

		private ConcreteBinder Add(Type[] contracts, Type concrete)
		{
			var binding = new ConcreteBinder(contracts, concrete);
			_bindings.Add(binding);
			return binding;
		}

		private List<object> ResolveAll(Type contract) => _bindings.Where(b => b.Contracts.Contains(contract)).ToList().Select(Get).ToList();

		private object Get(ConcreteBinder binding)
		{
			if (binding.HasInstance)
			{
				return binding.Instance;
			}
			if (!binding.Single || !_singles.TryGetValue(binding.Concrete, out var obj))
			{
				obj = binding.Method != null ? binding.Method(this) : Create(binding.Concrete);
			}
			if (binding.Single)
			{
				_singles[binding.Concrete] = obj;
			}
			if (binding.Single)
			{
				binding.Instance = obj;
				binding.HasInstance = true;
			}
			return obj;
		}

		private object Create(Type type)
		{
			if (_building.Contains(type))
			{
				throw new ZenjectException("Circular dependency: " + string.Join(" -> ", _building.Append(type).Select(t => t.Name)));
			}
			_building.Add(type);
			try
			{
				var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
					?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).First();
				var obj = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, Arguments(ctor), null);
				Fill(obj);
				return obj;
			}
			finally
			{
				_building.RemoveAt(_building.Count - 1);
			}
		}

		private void Fill(object obj)
		{
			var types = new List<Type>();
			for (var type = obj.GetType(); type != null; type = type.BaseType)
			{
				types.Insert(0, type);
			}
			foreach (var field in types.SelectMany(t => t.GetFields(Members)).Where(f => f.IsDefined(typeof(InjectAttribute))))
			{
				field.SetValue(obj, ResolveValue(field.FieldType));
			}
			foreach (var method in types.SelectMany(t => t.GetMethods(Members)).Where(m => m.IsDefined(typeof(InjectAttribute))))
			{
				method.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, Arguments(method), null);
			}
		}

		private object[] Arguments(MethodBase method) => method.GetParameters().Select(p => ResolveValue(p.ParameterType)).ToArray();

		private object ResolveValue(Type type)
		{
			if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(List<>))
			{
				return Resolve(type);
			}
			var list = (IList)Activator.CreateInstance(type);
			foreach (var item in ResolveAll(type.GetGenericArguments()[0]))
			{
				list.Add(item);
			}
			return list;
		}
	}
}
