using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>Builds the objects of scenes and prefabs: world objects, UI panels, labels and buttons. Art stays blank.</summary>
	public static class Ui
	{
		public static GameObject Go(string name, GameObject parent = null)
		{
			GameObject g = new GameObject(name);
			if (parent != null) g.transform.SetParent(parent.transform, false);
			return g;
		}

		public static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

		/// <summary>A UI object: it has a RectTransform, so the player's clicks on it go to its pointer handlers and button.</summary>
		public static GameObject Panel(string name, GameObject parent = null, bool active = true)
		{
			GameObject g = Go(name, parent);
			g.AddComponent<RectTransform>();
			g.AddComponent<Image>();
			if (!active) g.SetActive(false);
			return g;
		}

		public static Text Label(string name, GameObject parent, string text = "")
		{
			GameObject g = Go(name, parent);
			g.AddComponent<RectTransform>();
			Text t = g.AddComponent<Text>();
			t.text = text;
			return t;
		}

		public static Button Btn(string name, GameObject parent, UnityAction onClick = null)
		{
			GameObject g = Panel(name, parent);
			Button b = g.AddComponent<Button>();
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		/// <summary>A button that first plays its scene's click sound, then runs its handler.</summary>
		public static Button SoundButton(string name, GameObject parent, UnityAction sound, UnityAction onClick = null)
		{
			Button b = Btn(name, parent, sound);
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		public static Image Img(string name, GameObject parent) { return Panel(name, parent).GetComponent<Image>(); }

		/// <summary>Builds an object and registers it as a prefab under a Resources path.</summary>
		public static GameObject Prefab(string path, System.Func<GameObject> make)
		{
			GameObject g = null;
			Engine.Build(() => g = Engine.RegisterPrefab(path, make()));
			return g;
		}
	}

	/// <summary>Stands for the event trigger a prefab carries in the editor: runs its events when the pointer enters and leaves.</summary>
	public class PointerTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public UnityEvent enter = new UnityEvent(), exit = new UnityEvent();
		public void OnPointerEnter(PointerEventData eventData) { enter.Invoke(); }
		public void OnPointerExit(PointerEventData eventData) { exit.Invoke(); }
	}
}
