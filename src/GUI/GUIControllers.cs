namespace GUI
{
    /// <summary>
    /// GUI layers: a higher value draws over a lower one (see GUIManager.LayerOrder).
    /// </summary>
    public enum GUIControllers
    {
        MainMenu = 0,
        GameEventScreen = 4,
        LoseRollbackScreen = 5,
        LoadingScreen = 8
    }
}
