// Stand-in for TextMeshPro (TMPro): a text that prints "<object name>: <text>" when its text changes.
using System;

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                if (value != shown) Console.WriteLine(gameObject.name + ": " + value);
                shown = value;
            }
        }
    }
}
