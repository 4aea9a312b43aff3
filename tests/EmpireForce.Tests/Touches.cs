// A finger on the game's world, as a user puts it there: Host.SetInput at the screen point over a ground
// point, which the game's camera (EFCamera) hands to the active scene.
using UnityEngine;
using Xunit;

static class Touches
{
    // A finger put on the screen over a ground point, then lifted.
    public static void Tap(Vector3 ground)
    {
        Host.SetInput(1, false, ScreenPointOf(ground));
        Host.Frame();
        Host.SetInput(0, false);
        Host.Frame();
    }

    // A tap on the map's building grid cell x, y.
    public static void TapCell(int x, int y)
    {
        Tap(EFUtility.MapPosToWorldPos(new MapPos(x, y), ObjectType.OT_Building));
    }

    // A finger put on the screen over a ground point, moved over a few frames to another, then lifted.
    public static void Drag(Vector3 from, Vector3 to)
    {
        for (int i = 0; i <= 4; i++)
        {
            Host.SetInput(1, false, ScreenPointOf(Vector3.Lerp(from, to, i / 4f)));
            Host.Frame();
        }
        Host.SetInput(0, false);
        Host.Frame();
    }

    // The screen point over a ground point: the camera looks straight down, the screen's height
    // twice its orthographic size.
    public static Vector3 ScreenPointOf(Vector3 ground)
    {
        float unit = 2f * EFCamera.instance.orthographicSize / Screen.height;
        Vector3 d = ground - EFCamera.instance.transform.position;
        return new Vector3(Screen.width / 2 + d.x / unit, Screen.height / 2 + d.z / unit, 0f);
    }

    // A press on the button that the scene holds under holder at path (as NGUI's click reaches it).
    public static void Press(Component holder, string path)
    {
        Transform button = holder.transform.Find(path);
        // A blank part made up for a name the scene does not hold would take the press silently.
        Assert.True(button != null && button.gameObject.activeInHierarchy && button.GetComponents<MonoBehaviour>().Length > 0);
        button.gameObject.SendMessage("OnClick");
        Host.Frame();
    }
}
