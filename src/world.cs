/*
 * Runs the level sequence for a playthrough. It owns the current Level and the HUD, loads levels
 * by index from Levels/N.lvl under the title location, and hides each load behind a fade. While
 * transition is set and faded is not, Update calls Fade until the overlay is opaque; Fade then
 * loads the next level or reloads the current one, and later frames call Unfade. Between fades,
 * Update runs the level, reloads it when the profile asks for a reset, and starts a transition
 * when Level.Update returns false. completedGame and trialQuit are public flags set here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System;


namespace BananaSplit
{
    class World : GameComponent
    {
        InputState inputHandler;

        GameServiceContainer services;
        ContentManager content;
        public ContentManager Content
        {
            get
            {
                return this.content;
            }
        }

        #region Locals
        Level level;
        HUD gameHUD;
        Texture2D levelTut;
        bool inTutorial;

        #region Fade
        float fadeVal;
        Color fadeColour = Color.White;
        /// <summary>
        /// Chooses what Fade does at full opacity: load the next level, or reload the current one.
        /// </summary>
        bool nextLevel = true;
        bool fading;
        bool faded;
        Texture2D fadeTex;
        bool transition;
        #endregion

        /// <summary>
        /// Starts at -1 so that the first LoadNextLevel, which increments before loading, opens
        /// Levels/0.lvl.
        /// </summary>
        int levelIndex = -1;

        public bool trialQuit;
        public bool completedGame;

        #endregion

        #region Initialization
        public World(Game game, GameServiceContainer serv)
            : base(game)
        {
            inputHandler = InputState.instance;
            this.services = serv;
            content = new ContentManager(serv, "Content");
            gameHUD = new HUD(game,serv);
        }

        public void Quit()
        {
            if (level != null)
                level.Dispose();
        }

        public override void Initialize()
        {
            // Starting in a transition makes the first level load happen behind a fade on the
            // first Update.
            transition = true;
            gameHUD.Initialize();
            fadeTex = content.Load<Texture2D>(@"EditorItems/WhitePixel");
            base.Initialize();
        }

        public void SetInitialLevel(int level)
        {
            // The index is stored one lower because LoadNextLevel increments first:
            // SetInitialLevel(3) leaves 2, and the first load opens Levels/3.lvl.
            levelIndex = level-1;
        }
        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            #region Easter Egg
            if (PlayerProfile.instance.gamer != null)
            {
                // These five indices, 11 apart, get a different presence mode, and LoadNextLevel
                // hides the HUD on the same ones.
                if (levelIndex == 10 || levelIndex == 21 || levelIndex == 32 || levelIndex == 43 || levelIndex == 54)
                    PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.CornflowerBlue;
                else
                {
                    PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.Level;
                    PlayerProfile.instance.gamer.Presence.PresenceValue = BananaSplit.ConvertLevelIndex(levelIndex);
                }
            }

            #endregion

            #region Level Transition
            // During a transition only the fade runs; the level is not updated.
            if (transition)
            {
                if (!faded)
                    Fade(gameTime);
            }
            else
            {
                // The unfade runs alongside normal level updates, so play resumes while the
                // overlay clears.
                if (faded)
                    Unfade(gameTime);

                if (level != null)
                {

                    #region Player Input

                    //Level tutorial popup
                    if (inTutorial)
                    {
                        // While the tutorial image is shown, the level is not updated until A is
                        // pressed.
                        if (InputState.instance.IsPadButtonHit(PadButtons.A))
                        {
                            inTutorial = false;
                        }
                    }
                    else
                    {
                        // A profile reset reloads the current level through the fade instead of
                        // advancing to the next one.
                        if (PlayerProfile.instance.NeedReset())
                        {
                            PlayerProfile.instance.ResetStats();
                            nextLevel = false;
                            transition = true;
                        }

                        // Update returning false marks the level as ended, so the fade then loads
                        // the next one; an end during the fade-in fades out again from there.
                        if (!level.Update(gameTime))
                        {
                            nextLevel = true;
                            transition = true;
                            faded = false;
                        }

                        #endregion

                        gameHUD.SetPlayerPos(level.GetPlayerPos());
                    }
                }

                gameHUD.Update(gameTime);
            }
            #endregion
            base.Update(gameTime);
        }
        #endregion

        #region Level Transitions
        bool LoadNextLevel()
        {
            // The index is incremented before the file check, so it stays advanced when false is
            // returned.
            string levelPath = string.Format("Levels/{0}.lvl", ++levelIndex);
            levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
            if (!File.Exists(levelPath))
                return false;

            if (level != null)
                level.Dispose();


            // In trial mode, reaching index 16 only sets trialQuit; the level still loads.
            if (PlayerProfile.instance.isInTrialMode && levelIndex == 16)
                trialQuit = true;

            //Create and init the level
            level = new Level(services, levelPath, levelIndex);
            PlayerProfile.instance.SetLevel(levelIndex);


#region Tutorial
            //Tutorial
            string tutorialPath = string.Format("Levels/Tutorials/Tutorial{0}.xnb", levelIndex);
            tutorialPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + tutorialPath);
            // Existence is checked on the built .xnb file, but the content manager loads the asset
            // by name without the extension.
            if (File.Exists(tutorialPath))
            {
                levelTut = content.Load<Texture2D>(@"Levels/Tutorials/Tutorial" + levelIndex);
                inTutorial = true;
            }
            else
                levelTut = null;
#endregion

            //Hide HUD during easter egg rescues
            if (levelIndex == 10 || levelIndex == 21 || levelIndex == 32 || levelIndex == 43 || levelIndex == 54)
                gameHUD.IsRescue(true);
            else
                gameHUD.IsRescue(false);

            //Autosave
            if (levelIndex - 1 != -1 && !gameHUD.isRescue)
            {
                // The autosave runs when the current level is not index 0 and not a rescue, and
                // the converted number of the level just finished is a multiple of 5.
                if (BananaSplit.ConvertLevelIndex(levelIndex - 1) % 5 == 0)
                {
                    // The saving indicator appears only with a signed-in gamer, a storage device
                    // and a new furthest save point, but SaveProfile is called either way.
                    if (PlayerProfile.instance.gamer != null && PlayerProfile.instance.storageDevice != null && PlayerProfile.instance.lastSavePoint < levelIndex)
                    {
                        gameHUD.saving = true;
                    }

                    PlayerProfile.instance.SaveProfile(true, levelIndex);
                }
            }

            return true;
        }

        bool LoadPrevLevel()
        {
            // The index is decremented before the file check, so it stays lowered when false is
            // returned; unlike LoadNextLevel, this does no tutorial, trial or autosave handling.
            string levelPath = string.Format("Levels/{0}.lvl", --levelIndex);
            levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
            if (!File.Exists(levelPath))
                return false;

            if (level != null)
                level.Dispose();

            //Create and init the level
            level = new Level(services, levelPath, levelIndex);

            PlayerProfile.instance.SetLevel(levelIndex);

            //Hide HUD during easter egg rescues
            if (levelIndex == 10 || levelIndex == 21 || levelIndex == 32 || levelIndex == 43 || levelIndex == 54)
                gameHUD.IsRescue(true);
            else
                gameHUD.IsRescue(false);

            return true;
        }

        public bool ReloadLevel()
        {
            // Reuses the current index unchanged; Fade uses this when nextLevel is false.
            string levelPath = string.Format("Levels/{0}.lvl", levelIndex);
            levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
            if (!File.Exists(levelPath))
                return false;

            if (level != null)
                level.Dispose();

            //Create and init the level
            level = new Level(services, levelPath, levelIndex);

            return true;
        }
        #endregion

        #region Fade Functions
        public void Fade(GameTime gt)
        {
            fading = true;
            float mst = (float)gt.ElapsedGameTime.TotalMilliseconds;
            // fadeVal counts milliseconds and also serves as the overlay alpha, so a full fade
            // takes about 255 ms, roughly 16 frames at 60 fps.
            fadeVal += mst;
            if (fadeVal >= 255.0f)
            {
                faded = true;
                // Clamping keeps Convert.ToByte within range.
                fadeVal = 255.0f;

                if (nextLevel)
                {
                    // If no next level file exists, the game is marked as complete.
                    if (!LoadNextLevel())
                        completedGame = true;
                }
                else
                    ReloadLevel();

                // Ending the transition here, while faded is still true, makes the next Update
                // start Unfade.
                transition = false;
            }

            fadeColour.A = Convert.ToByte(fadeVal);
        }

        public void Unfade(GameTime gt)
        {
            fading = true;
            // The profile's needReset flag is cleared on each frame of the unfade.
            PlayerProfile.instance.needReset = false;
            float mst = (float)gt.ElapsedGameTime.TotalMilliseconds;
            fadeVal -= mst;
            if (fadeVal <= 0.0f)
            {
                faded = false;
                fading = false;
                fadeVal = 0.0f;
            }

            fadeColour.A = Convert.ToByte(fadeVal);
        }
        #endregion

        #region Draw
        public void Draw(GameTime gt, SpriteBatch sb)
        {
            if (level != null)
            {

                level.Draw(gt, sb, false);
                gameHUD.Draw(gt, sb);

                // The tutorial image is drawn from the top-left corner, on top of the level and
                // HUD.
                if (inTutorial)
                    sb.Draw(levelTut, Vector2.Zero, Color.White);

            }

            #region Fade
            // fading stays true from the first Fade frame until Unfade reaches zero, so the
            // overlay is drawn over the level and HUD for the whole transition.
            if (fading)
            {
                sb.Draw(fadeTex, new Rectangle(0, 0, 1280, 720), fadeColour);
            }
            #endregion
        }
        #endregion

    }
}
