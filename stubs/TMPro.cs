// Stand-in for TextMeshPro, which no registry serves: only the members the game's scripts call.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }

    public class TMP_InputField : Component
    {
        public string text = "";
        /// <summary>
        /// Set by Select: the device keyboard types into the focused field.
        /// </summary>
        public bool isFocused;

        public void Select()
        {
            isFocused = true;
        }
    }
}
