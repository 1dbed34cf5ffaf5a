/*
 * Names the music tracks that can be played, such as the gameplay music.
 */
namespace Audio
{
    public enum MusicType
    {
        MainMenu,
        GamePlay,
        Credits
    }
}
