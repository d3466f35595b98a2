// Stand-in for the Unity engine's UI module (not on any registry here, and it can't run here):
// the widgets hold their state; nothing is drawn. Clicks come from the host as SendMessage.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        Material graphicMaterial;
        public Material material { get => graphicMaterial ??= new Material(); set => graphicMaterial = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable { }
}
