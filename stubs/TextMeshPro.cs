// Stand-in for TextMeshPro (TMPro): a UI text keeps its string and colour. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
