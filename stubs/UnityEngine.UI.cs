// Stand-in for the Unity engine's UI components (UnityEngine.UI): they hold what a screen would show.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        /// <summary>The button that has the UI focus.</summary>
        public static Button selected { get; private set; }

        public void Select() => selected = this;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}
