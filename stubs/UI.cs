// Stand-in for Unity's UI components: only the members the scripts set and read, nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Slider : Component
    {
        public bool interactable = true;
    }
}
