// Replacement for StrangeIoC (the project's injection, command and mediation framework), doing the
// real work with the members the code calls: an injection binder for [Inject] properties, event
// dispatchers, a command binder (event -> EventCommand) and a mediation binder (View -> Mediator).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
	public Inject() { }
}

namespace strange.extensions.dispatcher.api
{
	public interface IDispatcher
	{
		void Dispatch(object eventType);
		void Dispatch(object eventType, object data);
	}
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
	public delegate void EmptyCallback();
	public delegate void EventCallback(IEvent payload);

	public interface IEvent
	{
		object type { get; set; }
		object target { get; set; }
		object data { get; set; }
	}

	public interface IEventDispatcher : IDispatcher
	{
		void UpdateListener(bool toAdd, object evt, EventCallback callback);
		void UpdateListener(bool toAdd, object evt, EmptyCallback callback);
	}
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
	public class TmEvent : IEvent
	{
		public object type { get; set; }
		public object target { get; set; }
		public object data { get; set; }
	}

	public class EventDispatcher : IEventDispatcher
	{
		readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();
		// the context's dispatcher also hands each event to the command binder
		internal Action<object, object> trigger;

		public void Dispatch(object eventType) { Dispatch(eventType, null); }
		public void Dispatch(object eventType, object data)
		{
			TmEvent evt = data as TmEvent ?? new TmEvent { type = eventType, target = this, data = data };
			if (trigger != null) trigger(eventType, evt);
			if (!listeners.TryGetValue(eventType, out List<Delegate> list)) return;
			foreach (Delegate d in list.ToArray())
			{
				if (d is EventCallback ec) ec(evt);
				else ((EmptyCallback)d)();
			}
		}

		void Add(object evt, Delegate callback)
		{
			if (!listeners.TryGetValue(evt, out List<Delegate> list)) listeners[evt] = list = new List<Delegate>();
			if (!list.Contains(callback)) list.Add(callback);
		}
		void Remove(object evt, Delegate callback)
		{
			if (listeners.TryGetValue(evt, out List<Delegate> list)) list.Remove(callback);
		}
		public void UpdateListener(bool toAdd, object evt, EventCallback callback) { if (toAdd) Add(evt, callback); else Remove(evt, callback); }
		public void UpdateListener(bool toAdd, object evt, EmptyCallback callback) { if (toAdd) Add(evt, callback); else Remove(evt, callback); }
	}
}

namespace strange.extensions.injector.api
{
	public interface IInjectionBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding ToSingleton();
	}

	public interface IInjectionBinder
	{
		IInjectionBinding Bind<T>();
	}
}

namespace strange.extensions.injector.impl
{
	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message) { }
	}

	public class InjectionBinding : IInjectionBinding
	{
		internal Type concrete;
		internal object value;
		internal bool singleton;
		public IInjectionBinding To<T>() { concrete = typeof(T); return this; }
		public IInjectionBinding ToSingleton() { singleton = true; return this; }
	}

	public class InjectionBinder : IInjectionBinder
	{
		readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();

		public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }
		public IInjectionBinding Bind(Type type)
		{
			InjectionBinding b = new InjectionBinding { concrete = type };
			bindings[type] = b;
			return b;
		}
		public object GetInstance(Type type)
		{
			if (!bindings.TryGetValue(type, out InjectionBinding b))
				throw new InjectionException("no binding for " + type.Name);
			if (b.value != null) return b.value;
			// Only a parameterless constructor is used here, whereas StrangeIoC can also fill
			// constructor parameters from its bindings.
			object instance = Activator.CreateInstance(b.concrete, true);
			if (b.singleton) b.value = instance;
			return Inject(instance);
		}
		// every [Inject] property of the target and its base types; extra answers a type first (a mediator's view)
		public object Inject(object target, object extra = null)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (p.GetCustomAttribute<Inject>() == null || !p.CanWrite) continue;
					object value = extra != null && p.PropertyType.IsInstanceOfType(extra) ? extra : GetInstance(p.PropertyType);
					p.SetValue(target, value);
				}
			return target;
		}
	}
}

namespace strange.extensions.command.impl
{
	public class Command
	{
		public IInjectionBinder injectionBinder { get; set; }
		public virtual void Execute() { }
	}

	public class EventCommand : Command
	{
		public IEventDispatcher dispatcher { get; set; }
		public IEvent evt { get; set; }
	}

	public class CommandBinding
	{
		internal readonly List<Type> commands = new List<Type>();
		public CommandBinding To<T>() where T : Command { commands.Add(typeof(T)); return this; }
	}

	public class CommandBinder
	{
		readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
		internal InjectionBinder injectionBinder;
		internal IEventDispatcher dispatcher;

		public CommandBinding Bind(object trigger)
		{
			if (!bindings.TryGetValue(trigger, out CommandBinding b)) bindings[trigger] = b = new CommandBinding();
			return b;
		}
		internal void ReactTo(object trigger, IEvent evt)
		{
			if (!bindings.TryGetValue(trigger, out CommandBinding b)) return;
			foreach (Type t in b.commands)
			{
				Command c = (Command)Activator.CreateInstance(t);
				c.injectionBinder = injectionBinder;
				if (c is EventCommand ec) { ec.dispatcher = dispatcher; ec.evt = evt; }
				injectionBinder.Inject(c);
				c.Execute();
			}
		}
	}
}

namespace strange.extensions.mediation.impl
{
	public class View : MonoBehaviour
	{
		public bool registeredWithContext;
		// registered in Start, so that what a command sets on a new panel is there when its mediator registers
		protected virtual void Start()
		{
			// StrangeIoC's View first tries to register in Awake and falls back to Start; this
			// stub registers only in Start.
			if (registeredWithContext) return;
			strange.extensions.context.impl.Context context = strange.extensions.context.impl.Context.Of(this);
			if (context == null) return;
			// the views this one holds register first: a panel's mediator may call into them
			foreach (View inner in GetComponentsInChildren<View>())
				if (inner != this) inner.Start();
			registeredWithContext = true;
			context.mediationBinder.Register(this);
		}
		protected virtual void OnDestroy()
		{
			strange.extensions.context.impl.Context context = strange.extensions.context.impl.Context.Of(this);
			if (registeredWithContext && context != null) context.mediationBinder.Remove(this);
		}
	}

	public class EventView : View
	{
		[Inject]
		public IEventDispatcher dispatcher { get; set; }
	}

	public class Mediator : MonoBehaviour
	{
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
	}

	public class EventMediator : Mediator
	{
		public IEventDispatcher dispatcher { get; set; }
	}

	public class MediationBinding
	{
		internal Type mediator;
		public MediationBinding To<T>() where T : Mediator { mediator = typeof(T); return this; }
	}

	public class MediationBinder
	{
		readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
		readonly Dictionary<View, Mediator> mediators = new Dictionary<View, Mediator>();
		internal InjectionBinder injectionBinder;
		internal IEventDispatcher dispatcher;

		public MediationBinding Bind<T>() where T : View
		{
			MediationBinding b = new MediationBinding();
			bindings[typeof(T)] = b;
			return b;
		}
		internal void Register(View view)
		{
			injectionBinder.Inject(view);
			if (!bindings.TryGetValue(view.GetType(), out MediationBinding b)) return;
			Mediator m = (Mediator)view.gameObject.AddComponent(b.mediator);
			if (m is EventMediator em) em.dispatcher = dispatcher;
			injectionBinder.Inject(m, view);
			mediators[view] = m;
			m.OnRegister();
		}
		internal void Remove(View view)
		{
			if (!mediators.TryGetValue(view, out Mediator m)) return;
			mediators.Remove(view);
			m.OnRemove();
			UnityEngine.Object.Destroy(m);
		}
	}
}

namespace strange.extensions.context.api
{
	public static class ContextEvent
	{
		public const string START = "START";
	}
}

namespace strange.extensions.context.impl
{
	public class ContextView : MonoBehaviour
	{
		public Context context;
	}

	public class Context
	{
		public static Context firstContext;
		public MonoBehaviour contextView;
		internal static Context Of(Component c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				ContextView cv = t.GetComponent<ContextView>();
				if (cv != null && cv.context != null) return cv.context;
			}
			return firstContext;
		}
		internal MediationBinder mediationBinder;
	}

	// the MVCS context: binds the context dispatcher, then the subclass's mapBindings, then START
	public class MVCSContext : Context
	{
		public InjectionBinder injectionBinder { get; private set; }
		public CommandBinder commandBinder { get; private set; }
		public new MediationBinder mediationBinder { get { return base.mediationBinder; } }
		public EventDispatcher dispatcher { get; private set; }

		public MVCSContext(MonoBehaviour view)
		{
			contextView = view;
			if (firstContext == null) firstContext = this;
			if (view is ContextView cv) cv.context = this;
			injectionBinder = new InjectionBinder();
			dispatcher = new EventDispatcher();
			commandBinder = new CommandBinder { injectionBinder = injectionBinder, dispatcher = dispatcher };
			base.mediationBinder = new MediationBinder { injectionBinder = injectionBinder, dispatcher = dispatcher };
			dispatcher.trigger = (type, evt) => commandBinder.ReactTo(type, (IEvent)evt);
			injectionBinder.Bind<IEventDispatcher>().To<EventDispatcher>();
			mapBindings();
			Launch();
		}
		protected virtual void mapBindings() { }
		public virtual void Launch() { dispatcher.Dispatch(strange.extensions.context.api.ContextEvent.START); }
	}
}

namespace strange.extensions.command.api { public interface ICommandBinder { } }
namespace strange.extensions.mediation.api { public interface IMediationBinder { } }
namespace strange.extensions.injector { public static class InjectorNamespace { } }
namespace strange.extensions.signal.impl { public class Signal { } }
namespace strange.extensions.pool.api { public interface IPool { } }
