// Stand-in for Unity's UI, events and event system (not Unity itself): components keep the state the
// scripts set; the player calls pointer handlers and button listeners for its commands.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase CopyFor(Dictionary<object, object> map);

		// A listener bound to a script inside a copied prefab is bound to the copy's script, as Unity's persistent calls are.
		internal static D Rebind<D>(D listener, Dictionary<object, object> map) where D : Delegate
		{
			if (listener.Target != null && map.TryGetValue(listener.Target, out object target))
				return (D)Delegate.CreateDelegate(typeof(D), target, listener.Method);
			return listener;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		internal override UnityEventBase CopyFor(Dictionary<object, object> map)
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction a in listeners) copy.listeners.Add(Rebind(a, map));
			return copy;
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
		internal override UnityEventBase CopyFor(Dictionary<object, object> map)
		{
			UnityEvent<T0> copy = (UnityEvent<T0>)Activator.CreateInstance(GetType());
			foreach (UnityAction<T0> a in listeners) copy.listeners.Add(Rebind(a, map));
			return copy;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

	public abstract class AbstractEventData { }
	public class BaseEventData : AbstractEventData { }
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public InputButton button { get; set; }
	}

	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		void Awake() { current = this; }
		/// <summary>True while the player's pointer is on a UI object.</summary>
		public bool IsPointerOverGameObject() { return Engine.PointerOverUI; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		Color graphicColor = Color.white;
		public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string content = "";
		public virtual string text { get { return content; } set { content = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		bool isInteractable = true;
		public bool interactable { get { return isInteractable; } set { isInteractable = value; } }
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
		/// <summary>
		/// Setting image does nothing in this stub, and reading it gives the object's own Image; in
		/// Unity the property reads and sets the target graphic.
		/// </summary>
		public Image image { get { return GetComponent<Image>(); } set { } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		string content = "";
		public string text { get { return content; } set { content = value ?? ""; } }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
	}
}
