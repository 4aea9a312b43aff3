using System.Collections;
using UnityEngine;

/// <summary>
/// The game scene's camera. It owns the scene managers, one per kind of scene, and switches the
/// active one with the game mode; it tells the game when its view moves over the sea.
/// </summary>
public class EFCamera : MonoBehaviour
{
    public static EFCamera instance;

    public delegate void PlaySeaMusic(bool play);
    public PlaySeaMusic playSeaMusic;

    // Wired in the scene.
    public XCBuildSceneManager buildSceneManager;
    public XCBattleSceneManager battleSceneManager;
    public XCReplaySceneManager replaySceneManager;
    public XCPVPSceneManager pvpSceneManager;
    public XCFriendSceneManager friendSceneManager;

    [System.NonSerialized]
    public XCSceneManager activeSceneManager;

    // How much of the world the view shows (half its height, in world units), and the size it
    // starts at.
    public float m_DefaultSize = 10f;
    [System.NonSerialized]
    public float orthographicSize = 10f;

    private GameMode mGameMode = GameMode.MODE_Build;
    private bool mOverSea = false;
    // Touches now on the screen belong to a gesture that was cut short: they move nothing until
    // every finger has been lifted.
    private bool mIgnoreTouches = false;
    // A finger is on the screen, at this point at the last frame.
    private bool mTouching = false;
    private Vector3 mTouchPoint;

    void Awake()
    {
        instance = this;
        orthographicSize = m_DefaultSize;
    }

    /// <summary>
    /// The view's zoom against its starting size (2: twice as much world shown).
    /// </summary>
    public float GetOrthographicSizeRatio()
    {
        return m_DefaultSize > 0f ? orthographicSize / m_DefaultSize : 1f;
    }

    /// <summary>
    /// The game scene opens on the home city, built from the layout fetched at sign-in.
    /// </summary>
    void Start()
    {
        XCReplayManager.instance.replayStart += EnterReplay;
        SetGameMode(mGameMode);
        Hashtable home = XCPlayerManager.instance.Player.BuildData;
        if (mGameMode == GameMode.MODE_Build && home != null)
            XCDataManager.instance.LoadFromString(home);
    }


    /// <summary>
    /// Shows the scene of mode and hides the others. Battles and city battles play in the battle
    /// scene, PvP, war and the formation editor in the PvP scene.
    /// </summary>
    public void SetGameMode(GameMode mode)
    {
        mGameMode = mode;
        XCSceneManager next = SceneManagerOf(mode);
        XCSceneManager last = activeSceneManager;
        if (last != next)
        {
            // Messages still held for the scene being left never reach the next one.
            MessageRouter.instance.Clear();
            if (last != null)
                last.Exit();
        }
        SetSceneActive(buildSceneManager, buildSceneManager == next);
        SetSceneActive(battleSceneManager, battleSceneManager == next);
        SetSceneActive(replaySceneManager, replaySceneManager == next);
        SetSceneActive(pvpSceneManager, pvpSceneManager == next);
        SetSceneActive(friendSceneManager, friendSceneManager == next);
        activeSceneManager = next;
        if (last != next && next != null)
            next.Enter();
        if (XCGameManager.instance != null)
            XCGameManager.instance.currentMode = mode;
    }

    /// <summary>
    /// A replay begins (its log has come): the defender's base is rebuilt in the replay scene.
    /// </summary>
    void EnterReplay()
    {
        SetGameMode(GameMode.MODE_Replay);
    }

    /// <summary>
    /// Drops the gesture in progress (a unit card was picked while dragging).
    /// </summary>
    public void ResetTouches()
    {
        mIgnoreTouches = Input.touchCount > 0;
    }

    void Update()
    {
        if (mIgnoreTouches && Input.touchCount == 0)
            mIgnoreTouches = false;
        HandTouches();
    }

    /// <summary>
    /// Hands the first finger to the active scene: its press, its hold (OnContinuePress), its
    /// moves (OnDrag; a drag the scene does not take moves the view, the ground under the finger
    /// staying under it) and its lift, each with what the ray through its point meets.
    /// </summary>
    void HandTouches()
    {
        XCSceneManager scene = activeSceneManager;
        bool touching = !mIgnoreTouches && Input.touchCount > 0 && scene != null;
        if (!touching)
        {
            if (mTouching && scene != null)
                scene.OnRelease();
            mTouching = false;
            return;
        }
        Vector3 point = Input.mousePosition;
        Vector3 ground = GroundAt(point);
        GameObject hit = BuildingAt(scene, ground);
        if (!mTouching)
            scene.OnPress(hit, ground);
        else if (point == mTouchPoint)
            scene.OnContinuePress(hit, ground);
        else if (!scene.OnDrag(hit, ground))
            transform.position += GroundAt(mTouchPoint) - ground;
        mTouching = true;
        mTouchPoint = point;
    }

    /// <summary>
    /// The building whose cells hold the ground point, as the ray to the ground meets it.
    /// </summary>
    static GameObject BuildingAt(XCSceneManager scene, Vector3 ground)
    {
        MapPos cell = EFUtility.WorldPosToMapPos(ground, ObjectType.OT_Building);
        foreach (EFBuilding b in scene.buildings.Values)
        {
            MapPos at = b.mapPos;
            if (cell.x >= at.x && cell.x < at.x + b.width && cell.y >= at.y && cell.y < at.y + b.width)
                return b.gameObject;
        }
        return null;
    }

    XCSceneManager SceneManagerOf(GameMode mode)
    {
        switch (mode)
        {
            case GameMode.MODE_Battle:
            case GameMode.MODE_CITY_Battle:
                return battleSceneManager;
            case GameMode.MODE_Replay:
                return replaySceneManager;
            case GameMode.MODE_PVP:
            case GameMode.MODE_WAR:
            case GameMode.MODE_FORMEDIT:
                return pvpSceneManager;
            case GameMode.MODE_Friend:
                return friendSceneManager;
            default:
                return buildSceneManager;
        }
    }

    static void SetSceneActive(XCSceneManager scene, bool active)
    {
        if (scene != null && scene.gameObject.activeSelf != active)
            scene.gameObject.SetActive(active);
    }

    /// <summary>
    /// The ground point in the middle of the view lies off the map (the sea around the island)
    /// or on it; the game is told each time that changes, in the home city only.
    /// </summary>
    void LateUpdate()
    {
        if (playSeaMusic == null)
            return;
        bool overSea = false;
        if (mGameMode == GameMode.MODE_Build)
        {
            MapPos pos = EFUtility.WorldPosToMapPos(GroundAt(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f)), ObjectType.OT_Building);
            overSea = pos.x < 0 || pos.y < 0 || pos.x >= MapPos.MACRO_SIZE || pos.y >= MapPos.MACRO_SIZE;
        }
        if (overSea != mOverSea)
        {
            mOverSea = overSea;
            playSeaMusic(overSea);
        }
    }

    /// <summary>
    /// Where the ray through a screen point meets the ground plane y = 0; straight below when the
    /// view looks level. The view is orthographic: its rays run along it, from points off the
    /// camera as far as the screen point is off the middle (the screen's height is twice
    /// orthographicSize).
    /// </summary>
    Vector3 GroundAt(Vector3 screenPoint)
    {
        float unit = 2f * orthographicSize / Screen.height;
        Vector3 p = transform.position + transform.right * ((screenPoint.x - Screen.width * 0.5f) * unit)
            + transform.up * ((screenPoint.y - Screen.height * 0.5f) * unit);
        Vector3 f = transform.forward;
        if (f.y < -0.0001f)
            return p + f * (-p.y / f.y);
        return new Vector3(p.x, 0f, p.z);
    }
}
