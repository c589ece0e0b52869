// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and the persistent (inspector-wired) calls a scene or prefab holds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase {
		internal List<(Object target, string method, object arg, bool hasArg)> _persistent = new List<(Object, string, object, bool)>();
		/// <summary>What the inspector wires: calls METHOD on TARGET (with ARG when given) each time the event is raised.</summary>
		public void AddPersistentListener(Object target, string method) { _persistent.Add((target, method, null, false)); }
		public void AddPersistentListener(Object target, string method, object arg) { _persistent.Add((target, method, arg, true)); }
		protected void InvokePersistent() {
			foreach(var p in _persistent.ToArray()) if(p.target != null) Engine.Call(p.target, p.method, p.arg, p.hasArg);
		}
		internal void CopyPersistent(UnityEventBase from, Dictionary<object, object> map) {
			_persistent = new List<(Object, string, object, bool)>();
			foreach(var p in from._persistent) _persistent.Add((map.TryGetValue(p.target, out object m) ? (Object)m : p.target, p.method, p.arg is Object o && map.TryGetValue(o, out object ma) ? ma : p.arg, p.hasArg));
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		List<UnityAction> _calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { _calls.Add(call); }
		public void RemoveListener(UnityAction call) { _calls.Remove(call); }
		public void RemoveAllListeners() { _calls.Clear(); }
		public void Invoke() {
			InvokePersistent();
			foreach(UnityAction c in _calls.ToArray()) c();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { _calls.Remove(call); }
		public void RemoveAllListeners() { _calls.Clear(); }
		public void Invoke(T0 arg0) {
			// arg0 never reaches the persistent listeners here: each gets only its stored argument
			// or its parameter's default. Unity can also wire a persistent listener as dynamic so
			// that it receives the argument passed to Invoke.
			InvokePersistent();
			foreach(UnityAction<T0> c in _calls.ToArray()) c(arg0);
		}
	}
}

namespace UnityEngine.EventSystems {
	public class BaseEventData { }
	public class PointerEventData : BaseEventData {
		public Vector2 position;
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public class UIBehaviour : MonoBehaviour { }
	/// <summary>
	/// current is a plain static field that this EventSystem has no code to assign, so it stays
	/// null unless set from outside; in Unity the active EventSystem makes itself current.
	/// </summary>
	public class EventSystem : UIBehaviour { public static EventSystem current; }
	public class StandaloneInputModule : UIBehaviour { }
}
