// Stand-in for the engine's UI and event system (UnityEngine.UI, UnityEngine.EventSystems): the
// members the scripts use, with no drawing. A host sends the pointer events.
namespace UnityEngine.UI {
    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color = Color.white;

        // Sizes are not kept, so there is nothing to fit to the sprite.
        public void SetNativeSize() { }
    }

    public class Text : MonoBehaviour {
        public string text = "";
        public TextAnchor alignment;
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public enum InputButton { Left, Right, Middle }

        public InputButton button;
    }

    public interface IBeginDragHandler {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}
