using UnityEngine;

/// <summary>
/// Owner of the chat overlay; screens that cover it raise its camera's depth while they show. The
/// notices of the socket link (XCSocketMessageCenter) are handled here, once a frame.
/// </summary>
public class XCChatManager : MonoBehaviour
{
    public static XCChatManager instance;

    public Camera m_ChatCamera;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        XCSocketMessageCenter.instance.Poll();
    }
}
