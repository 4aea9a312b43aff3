using UnityEngine;

/// <summary>
/// Base of the cards listed in the inbox window (battle logs, achievements).
/// </summary>
public class InboxCardUI : MonoBehaviour
{
}
