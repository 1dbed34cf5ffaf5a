/*
 * Plays music and one-shot sounds looked up by enum in serialized clip pairs. Effective volume is
 * the stored per-channel level scaled by the settings cap, and UpdateVolume reapplies both
 * channels after the settings change. Initialize starts at full level and begins main-menu music.
 */
using System.Linq;
using System.Runtime.Serialization;
using DG.Tweening;
using Helpers.EditorHelper;
using Helpers.Modules;
using UnityEngine;

namespace Audio
{
    [Module(PrefabPath = "AudioManager")]
    public class AudioManager : MonoBehaviour, IModule
    {

        [SerializeField]
        private PairMusicClip[] _clips;
        [SerializeField]
        private PairSoundClip[] _sounds;
        [SerializeField]
        private AudioSource _source;
        [SerializeField]
        private AudioSource _soundSource;

        public bool IsInitialized { get; set; }

        [IgnoreDataMember]
        public float MusicVolume { get; set; }
        [IgnoreDataMember]
        public float SoundVolume { get; set; }

        private float LerpVolume(float volume, float max)
        {
            // Lerp clamps the level to 0..1 and the cap is limited to 1, so a cap of 0.8 with a
            // level of 0.5 gives 0.4.
            return Mathf.Lerp(0f, Mathf.Min(max, 1f), volume);
        }

        public void Initialize()
        {
            SetMusicVolume(1f);
            SetSoundVolume(1f);

            Play(MusicType.MainMenu);

            IsInitialized = true;
        }

        public void Play(MusicType type)
        {            
            // The first pair matching the type wins; a missing entry returns null and leaves the
            // current music playing.
            var clip  = _clips.FirstOrDefault(p => p.Item0 == type);
            if (clip == null)
            {
                return;
            }
            // Fades out over 0.5 seconds, then swaps the clip and fades up to the stored volume
            // under the settings cap, so a change takes about one second.
            _source.DOFade(LerpVolume(0, _.DataProvider.Settings.MusicVolume), 0.5f)
                .OnComplete(() =>
                {            
                    _source.Stop();
                    _source.clip = clip.Item1;
                    _source.Play();
                    // MusicVolume is read only after the fade-out completes, so a level set during
                    // that half-second becomes the fade-in target.
                    _source.DOFade(LerpVolume(MusicVolume, _.DataProvider.Settings.MusicVolume), 0.5f);

                });
        }

        public void PlaySound(SoundType type)
        {
            // Sounds are dropped while the loading screen reports loading; the null check covers a
            // GUI manager that has no loading screen.
            if (_.GUIManager.LoadingScreen != null && _.GUIManager.LoadingScreen.IsLoading)
            {
                return;
            }

            var clip = _sounds.FirstOrDefault(p => p.Item0 == type);
            if (clip == null)
            {
                return;
            }

            // PlayOneShot lets overlapping sounds layer on the one source instead of cutting each
            // other off.
            _soundSource.PlayOneShot(clip.Item1);
        }


        public void SetMusicVolume(float volume)
        {            
            MusicVolume = volume;
            // The raw level is kept apart from the scaled source volume so UpdateVolume can
            // rescale it when the cap changes.
            _source.volume = LerpVolume(volume, _.DataProvider.Settings.MusicVolume);
        }

        public void SetSoundVolume(float volume)
        {
            SoundVolume = volume;
            _soundSource.volume = LerpVolume(volume, _.DataProvider.Settings.SoundVolume);
        }

        public void UpdateVolume()
        {
            SetMusicVolume(MusicVolume);
            SetSoundVolume(SoundVolume);
        }

        public void Dispose()
        {
            IsInitialized = false;
        }
    }
}
