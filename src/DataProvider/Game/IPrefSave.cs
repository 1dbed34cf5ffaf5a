namespace DataProvider.Game
{
    /// <summary>
    /// Marks data that is saved to PlayerPrefs with PrefSave.
    /// </summary>
    public interface IPrefSave
    {
    }
}
