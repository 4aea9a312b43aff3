// Stands in for NGUI's UIButtonMessage: a click on the button sends functionName to target (the
// button's own object if none), with the button as the argument, as wired in the Inspector.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
