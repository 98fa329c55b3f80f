// Stand-in for Unity's UI (UnityEngine.UI, not Unity): the elements hold their state, so that a run
// can list what is on screen. Put them on a GameObject made with typeof(RectTransform).
namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic { }

	public class RawImage : Graphic { }
}
