using System.IO;
using System.Media;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// Plays the alarm and prompt sounds (wave files). The finish alarm is the built-in sound or,
    /// when the user chose one, the custom sound; that choice is kept in the "Audio" section of the
    /// settings file.
    /// </summary>
    public class ACalAlarmAudioHelper
    {
        private const string SECTION = "Audio";
        private const string KEY_IS_CUSTOM = "IsCustom";
        private const string KEY_CUSTOM_PATH = "CustomAudioPath";

        private SoundPlayer _Player;

        public ACalAlarmAudioHelper()
        {
            bool isCustom;
            bool.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION, KEY_IS_CUSTOM), out isCustom);
            IsChoosingCustomAudio = isCustom;
            CustonAudioPath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION, KEY_CUSTOM_PATH);
        }

        /// <summary>
        /// Whether the custom sound is chosen as the finish alarm.
        /// </summary>
        public bool IsChoosingCustomAudio { get; set; }

        /// <summary>
        /// The stored custom sound; empty when none was stored.
        /// </summary>
        public string CustonAudioPath { get; private set; }

        /// <summary>
        /// The finish alarm: the custom sound when it is chosen and stored, else the built-in one.
        /// </summary>
        public string GetAudioPathByBoolen()
        {
            return IsChoosingCustomAudio && !string.IsNullOrEmpty(CustonAudioPath) ? CustonAudioPath : Cal2FileSystem.Instance.CalFinishSoundFile;
        }

        /// <summary>
        /// Stores the custom sound's path.
        /// </summary>
        public void WriteAudioPathToConfigFile(string audioPath)
        {
            CustonAudioPath = audioPath;
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION, KEY_CUSTOM_PATH, audioPath);
        }

        /// <summary>
        /// Stores whether the custom sound is chosen.
        /// </summary>
        public void WriteIsCustomToConfigFile()
        {
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION, KEY_IS_CUSTOM, IsChoosingCustomAudio.ToString());
        }

        /// <summary>
        /// Plays the finish alarm.
        /// </summary>
        public void PlayMusic()
        {
            PlayMusic(GetAudioPathByBoolen());
        }

        /// <summary>
        /// Plays the sound file once, stopping the one still playing; a missing file plays nothing.
        /// </summary>
        public void PlayMusic(string audioPath)
        {
            PlayerStop();
            if (string.IsNullOrEmpty(audioPath) || !File.Exists(audioPath))
            {
                return;
            }
            _Player = new SoundPlayer(audioPath);
            _Player.Play();
        }

        /// <summary>
        /// Stops the sound playing.
        /// </summary>
        public void PlayerStop()
        {
            if (_Player != null)
            {
                _Player.Stop();
            }
        }

        /// <summary>
        /// Stops the sound and lets the player go.
        /// </summary>
        public void PlayerClose()
        {
            PlayerStop();
            if (_Player != null)
            {
                _Player.Dispose();
                _Player = null;
            }
        }
    }
}
