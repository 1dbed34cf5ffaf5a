/*
 * Names the one-shot sounds; only a game event sound is listed.
 */
namespace Audio
{
    public enum SoundType
    {
        GameEventCospiracy
    }
}
