namespace GUI
{
    /// <summary>
    /// GUI layers: a higher value draws over a lower one (see GUIManager.LayerOrder).
    /// </summary>
    public enum GUIOrder
    {
        Normal = 0,
        High = 3
    }
}
