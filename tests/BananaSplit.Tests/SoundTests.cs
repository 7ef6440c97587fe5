/*
 * Checks the sound manager against its audio engine: category volumes follow the profile and the
 * options menu, and cues play, pause, resume and stop. CategoryVolume reads the category's private
 * volume array by reflection to see the value the engine actually holds.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace BananaSplit.Tests
{
    public class SoundTests
    {
        private static float CategoryVolume(string name)
        {
            AudioEngine engine = TestGame.Get<AudioEngine>(SoundManager.instance, "audioEngine");
            return TestGame.Get<float[]>(engine.GetCategory(name), "_volume")[0];
        }

        [Fact]
        public void OptionsChangeTheCategoryVolumesAndTheProfile()
        {
            using (TestGame game = new TestGame())
            {
                game.StartAtMenu();
                // The loaded profile's volumes are applied on the first menu frame.
                float sfx = PlayerProfile.instance.effectsVol;
                float music = PlayerProfile.instance.musicVol;
                // Volumes are compared to three decimal places.
                Assert.Equal(sfx, CategoryVolume("SFX"), 3);
                Assert.Equal(music, CategoryVolume("Music"), 3);

                // Two Downs and then A open the options screen from the menu.
                game.Press("Down");
                game.Press("Down");
                game.Press("a");
                Assert.Equal(EGameState.OPTIONS, game.Get<EGameState>("gameState"));

                // Down then Left lowers the effects volume by 0.1, and Down then Right raises the
                // music volume by 0.1, each clamped to 0..1; from 0.05, for example, the effects
                // volume goes to 0.
                game.Press("Down");
                game.Press("Left");
                game.Press("Down");
                game.Press("Right");
                Assert.Equal(Math.Max(0.0f, sfx - 0.1f), PlayerProfile.instance.effectsVol, 3);
                Assert.Equal(Math.Min(1.0f, music + 0.1f), PlayerProfile.instance.musicVol, 3);
                // The category volumes must move with the profile's values.
                Assert.Equal(PlayerProfile.instance.effectsVol, CategoryVolume("SFX"), 3);
                Assert.Equal(PlayerProfile.instance.musicVol, CategoryVolume("Music"), 3);

                // B leaves the options screen for the menu.
                game.Press("b");
                Assert.Equal(EGameState.MENU, game.Get<EGameState>("gameState"));
            }
        }

        [Fact]
        public void CuesPlayPauseResumeAndStop()
        {
            using (TestGame game = new TestGame())
            {
                Cue cue = SoundManager.instance.PlaySound("GameMusic");
                Assert.True(cue.IsPlaying);
                SoundManager.instance.PauseSound(cue);
                Assert.True(cue.IsPaused);
                SoundManager.instance.ResumeSound(cue);
                Assert.True(cue.IsPlaying);
                SoundManager.instance.StopSound(cue);
                Assert.True(cue.IsStopped);
            }
        }
    }
}
