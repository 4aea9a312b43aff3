/// <summary>
/// Task progress the player makes on this device (mails read …), counted until the empire task
/// update tells the server.
/// </summary>
public static class RuntimeTask
{
    public static int sReadMailCount = 0;

    /// <summary>
    /// A mail was read (id: which, null when several were read at once).
    /// </summary>
    public static void OnReadMail(string mailID)
    {
        sReadMailCount++;
        EmpireTaskExtraData.IsNeedSync = true;
    }
}
