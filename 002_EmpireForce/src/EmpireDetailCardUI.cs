using UnityEngine;

/// <summary>
/// Base of the cards listed in an empire's detail lists (challenge logs, rank rows).
/// </summary>
public class EmpireDetailCardUI : MonoBehaviour
{
}
