// Stand-in for Unity's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and the other
// Unity namespaces the scripts import; only the members the scripts and the host call.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; }

    public class Image : Graphic { public Sprite sprite; }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    /// <summary>A text field the player types into; the host types with SetTextWithoutNotify.</summary>
    public class InputField : MonoBehaviour
    {
        public Text textComponent;
        public void SetTextWithoutNotify(string input) => textComponent.text = input;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }

    /// <summary>Receives the host's taps and drags on its object.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}

namespace UnityEngine.Events { static class Namespace { } }
namespace UnityEngine.Rendering { static class Namespace { } }
namespace UnityEngine.Experimental.Rendering { static class Namespace { } }
