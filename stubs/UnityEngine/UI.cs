// Stand-in for Unity's UI (UnityEngine.UI): images and buttons as plain holders; nothing is drawn.
namespace UnityEngine
{
	public class RectTransform
	{
		public Vector2 sizeDelta;
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public RectTransform rectTransform = new RectTransform();
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
