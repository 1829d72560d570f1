// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the uGUI
// image and grid the paint kit's dialogs use, the pointer-click handler, and UnityEvent. Nothing is drawn;
// the host clicks through EngineHost.PointerClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	[System.Serializable]
	public class UnityEvent
	{
		private readonly List<UnityAction> mListeners = new List<UnityAction> ();

		public void AddListener (UnityAction call)
		{
			mListeners.Add (call);
		}

		public void RemoveListener (UnityAction call)
		{
			mListeners.Remove (call);
		}

		public void Invoke ()
		{
			foreach (UnityAction tListener in mListeners.ToArray ())
				tListener ();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 position;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		/// <summary>No sprite sizes here: the size stays as it is.</summary>
		public void SetNativeSize ()
		{
		}
	}

	public class GridLayoutGroup : MonoBehaviour
	{
	}
}
