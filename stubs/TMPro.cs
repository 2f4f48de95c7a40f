// Stand-in for the Unity engine's TextMesh Pro label: it holds what a screen would show.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text;
        public Color color;
    }
}
