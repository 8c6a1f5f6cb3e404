using UnityEngine;

namespace DWTD4
{
    /// <summary>
    /// The player's sound and music choices. SetSoundMute/SetMusicMute only change what is heard
    /// (ads mute for their duration); the Toggle calls change the saved choice.
    /// </summary>
    public class Settings : MonoBehaviour
    {
        private const string SoundCategory = "SFX";
        private const string MusicCategory = "Music";

        public static Settings Inst { get; private set; }

        /// <summary>
        /// Saving also updates the MuteSoundButton switch, which is enabled while sound is on.
        /// </summary>
        public bool SoundMuted
        {
            get { return PlayerPrefs.GetInt("SoundMuted", 0) == 1; }
            private set
            {
                PlayerPrefs.SetInt("SoundMuted", value ? 1 : 0);
                UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.MuteSoundButton, !value);
            }
        }

        public bool MusicMuted
        {
            get { return PlayerPrefs.GetInt("MusicMuted", 0) == 1; }
            private set
            {
                PlayerPrefs.SetInt("MusicMuted", value ? 1 : 0);
                UiHookup<EnableSwitch.DataField, GameObject, bool>.UpdateUiElement(EnableSwitch.DataField.MuteMusicButton, !value);
            }
        }

        void Awake()
        {
            Inst = this;
        }

        void Start()
        {
            // Applies the saved choices at launch and shows them on the switches.
            SoundMuted = SoundMuted;
            MusicMuted = MusicMuted;
            SetSoundMute(SoundMuted);
            SetMusicMute(MusicMuted);
        }

        public void SetSoundMute(bool mute)
        {
            AudioController.SetCategoryVolume(SoundCategory, mute ? 0f : 1f);
        }

        public void SetMusicMute(bool mute)
        {
            AudioController.SetCategoryVolume(MusicCategory, mute ? 0f : 1f);
        }

        public void ToggleSoundMute()
        {
            SoundMuted = !SoundMuted;
            SetSoundMute(SoundMuted);
        }

        public void ToggleMusicMute()
        {
            MusicMuted = !MusicMuted;
            SetMusicMute(MusicMuted);
        }
    }
}
