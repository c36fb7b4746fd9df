/*
 * Checks that a first start gives the default settings (half music and sound volume, joystick
 * shake on, English) and that values changed and saved are read back after Fresh.Restart.
 */
using UnityEngine;
using Xunit;

namespace Solvenex.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void FirstStartLoadsDefaultSettingsAndSavedOnesComeBack()
        {
            Fresh.Start();
            GameSettingMgr settings = GameSettingMgr.singleton;
            Assert.Equal(0.5f, settings.bg_music_value);
            Assert.Equal(0.5f, settings.sound_value);
            Assert.True(settings.isShakeJoystick);
            Assert.Equal(GameLanguage.English, settings.language);

            settings.bg_music_value = 0.2f;
            settings.language = GameLanguage.SimplifiedChinese;
            settings.Save();

            Fresh.Restart();
            // The third argument compares to three decimal places, so float rounding in saving
            // does not fail the check.
            Assert.Equal(0.2f, GameSettingMgr.singleton.bg_music_value, 3);
            Assert.Equal(GameLanguage.SimplifiedChinese, GameSettingMgr.singleton.language);
        }
    }
}
