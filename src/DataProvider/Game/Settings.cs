/*
 * Saved audio settings; music and sound volume both default to 1.
 */
namespace DataProvider.Game
{
    public class Settings : IPrefSave {
        public float MusicVolume = 1;
        public float SoundVolume = 1;
    }
}
