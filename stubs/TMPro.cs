// Stand-in for TextMeshPro (TMPro), which can't be had here: a text component that holds its
// state. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
