/*
 * Loads an XACT audio engine, wave bank and sound bank from fixed content paths, and exposes
 * itself through a static instance so any class can play cues by name. The engine is pumped in
 * Update, which the framework calls because the game registers this as a component. PlaySound
 * returns the cue so callers can later stop, pause or resume it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace BananaSplit
{
    class SoundManager : GameComponent
    {
        public static SoundManager instance;

        private GameServiceContainer services;

        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;

        private Cue cue;

        public SoundManager(Game game, GameServiceContainer serv)
            : base(game)
        {
            // The most recently constructed manager becomes the shared instance.
            instance = this;

            this.services = serv;
        }

        public override void Initialize()
        {

            audioEngine = new AudioEngine(@"Content\Audio\BanSplit.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");
            

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // XACT needs this call every frame to keep cues playing and their states current.
            audioEngine.Update();

            base.Update(gameTime);
        }

        public Cue PlaySound(string name)
        {
            // GetCue returns a new cue on each call, so repeated plays of one name are
            // independent; the field only keeps the latest.
            cue = soundBank.GetCue(name);
            cue.Play();
            return cue;

        }

        public void StopSound(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public void PauseSound(Cue cue)
        {
            // Pause and Resume check the cue's state first, so a call on a cue in the wrong state
            // does nothing.
            if (cue.IsPlaying == true)
            {
                cue.Pause();
            }
        }

        public void ResumeSound(Cue cue)
        {
            if (cue.IsPaused == true)
            {
                cue.Resume();
            }
        }
                
        public void ChangeCategoryVolume(string catName, float vol)
        {
            AudioCategory ac = audioEngine.GetCategory(catName);

            // Volume is clamped to 0 to 1; for example, 1.3 becomes 1.0 and -0.2 becomes 0.
            if (vol > 1.0f)
            {
                vol = 1.0f;
            }
            else if (vol < 0.0f)
            {
                vol = 0.0f;
            }

            ac.SetVolume(vol);
        }
    }
}
