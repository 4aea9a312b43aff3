using UnityEngine;

/// <summary>
/// The small menu that opens over a card of the inbox or the empire lists, next to where it was
/// clicked.
/// </summary>
public class EmpirePopupUI : MonoBehaviour
{
    // World position of the card last clicked; the menu opens beside it.
    public static Vector3 sClickPosition;

    public Vector3 m_Offset = new Vector3(0.1f, 0f, 0f);

    void OnEnable()
    {
        transform.position = sClickPosition + m_Offset;
    }
}
