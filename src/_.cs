/// <summary>
/// The game's modules; ModuleInitializator fills them in this order on start.
/// </summary>
public static class _
{
    /// <summary>
    /// Each property stays null until ModuleInitializator creates its module and sets it, before
    /// that module's Initialize runs; DisposeServices calls Dispose on each one that is set and
    /// resets every one to null.
    /// </summary>
    public static CoroutineManager CoroutineManager { get; private set; }
    public static GUI.GUIManager GUIManager { get; private set; }
    public static GameController GameController { get; private set; }
    public static DataProvider.DataProvider DataProvider { get; private set; }
    public static Audio.AudioManager AudioManager { get; private set; }
    public static Kernel.Game.AnalyticsController AnalyticsController { get; private set; }
    public static Advertisement.AdModule AdModule { get; private set; }
    public static IAP.IAPModule IAPModule { get; private set; }
}
