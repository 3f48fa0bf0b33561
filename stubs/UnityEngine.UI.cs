// Stand-in for Unity UI (UnityEngine.UI): a button that runs its click while interactable, and an input field.
using System;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Action onClick;

        public void Press()
        {
            if (interactable) onClick?.Invoke();
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
