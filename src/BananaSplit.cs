/*
 * Runs the game as a state machine over EGameState. Each Update first acts on quit and
 * return-to-menu requests, then works out whether play is paused from window focus, the system
 * guide, the controller and the Start button. It then runs either the current state's update or
 * the pause menu. Draw switches on the same state inside one sprite batch, whose transform scales
 * and centres the 1280x720 scene by the profile's screen scale. Screens are plain objects driven
 * by hand, while input, sound and the player profile are framework components. A World exists only
 * from starting a level until play is left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace BananaSplit
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class BananaSplit : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Set by the menu's Quit item; Update checks it first on the next frame and exits the
        /// game.
        /// </summary>
        public bool quitGame = false;
        /// <summary>
        /// Request to leave play for the main menu. It is only acted on while the state is GAME or
        /// GAMEOVER, where Update switches to MENU and clears it. It is raised by the trial screen
        /// and game over paths after they dispose the world, and by the pause menu's Quit item.
        /// </summary>
        public bool quitToMenu = false;

        /// <summary>
        /// Effective pause flag. While true, Update runs UpdatePause instead of the current state's
        /// update, and DrawGame shows the pause menu in place of the world.
        /// </summary>
        public bool pause = false;
        /// <summary>
        /// Marks a pause that must last: while true, the focus, guide and controller checks in
        /// Update are skipped. Only the Start button during play, or the pause menu's Resume or
        /// Quit items, clear it. Losing the controller sets it too.
        /// </summary>
        public bool manPause = false;

        /// <summary>
        /// True while the trial features screen replaces the world in DrawGame. It is set when the
        /// world raises trialQuit and cleared when Update returns to the menu.
        /// </summary>
        bool onFeatures = false;
        /// <summary>
        /// Seconds accumulated on the features screen. A and X are ignored until it reaches 5, and
        /// it returns to 0 when either button leaves the screen.
        /// </summary>
        float featuresTime = 0f;
        Texture2D featuresScreen;

        /// <summary>
        /// Static so other classes can reach the device manager; GetTitleSafeArea reads the
        /// viewport through it.
        /// </summary>
        public static GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        private InputState inputState;
        private SoundManager soundManager;
        /// <summary>
        /// Current screen; both Update and Draw switch on it. Unless editorMode is set before
        /// Initialize, it keeps the enum's default value.
        /// </summary>
        private EGameState gameState;

        /// <summary>
        /// Only exists from choosing Start or LevelSelect until play is left, and is null
        /// otherwise; UpdatePause's Quit branch relies on that null.
        /// </summary>
        private World world;
        private Menu menu;
        private PauseMenu pauseMenu;
        private SplashMenu splash;
        private GameOver gameOver;
        private OptionsMenu optionsMenu;
        private Credits credits;
        private Editor editor;
        private SpriteFont font;

        /// <summary>
        /// Set before Run to start the level editor in place of the splash and menus.
        /// </summary>
        public bool editorMode = false;

        /// <summary>
        /// Handles returned by SoundManager.PlaySound, kept so music can be stopped, paused and
        /// resumed across state changes.
        /// </summary>
        private Cue menuMusic = null;
        private Cue gameMusic = null;
        private Cue menuSelect = null;

        /// <summary>
        /// Guards the single copy of saved settings into the options menu once the profile has
        /// loaded.
        /// </summary>
        private bool optionsLoaded = false;

        public BananaSplit()
        {
            graphics = new GraphicsDeviceManager(this);

            // Fixed 1280x720 back buffer. Draw's centring maths and the features image drawn at
            // the origin use the same size.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";

            Components.Add(new GamerServicesComponent(this));

            // InputState is created before the screens because GameOver's constructor reads
            // InputState.instance.
            inputState = new InputState(this, PlayerIndex.One);
            Components.Add(inputState);

            // SoundManager publishes its static instance here, but its audio engine is only built
            // when base.Initialize initializes the components.
            soundManager = new SoundManager(this, Services);
            Components.Add(soundManager);

            // The screens are not added to Components, so the framework never updates them; the
            // Update and Draw methods below drive them by hand.
            menu = new Menu(this, Services);
            pauseMenu = new PauseMenu(this, Services);
            splash = new SplashMenu(this, Services);
            gameOver = new GameOver(this, Services);
            optionsMenu = new OptionsMenu(this, Services);
            credits = new Credits(this, Services);           
        }



        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Each screen is initialized explicitly because it is not a registered component; this
            // is where each loads its content.
            menu.Initialize();
            pauseMenu.Initialize();
            splash.Initialize();
            gameOver.Initialize();
            optionsMenu.Initialize();
            credits.Initialize();

            // The editor is only built in editor mode, and only the EDITOR branches of Update and
            // Draw use it.
            if (editorMode)
            {
                editor = new Editor(this, Services);
                editor.Initialize();
                gameState = EGameState.EDITOR;
            }

            // The profile component is added before base.Initialize, so the framework initializes
            // it together with input and sound.
            SetupGamerProfile();

            // On a 1280x720 viewport, 95% gives a rectangle at (32, 18) sized 1216x684.
            PlayerProfile.instance.safeZone = GetTitleSafeArea(0.95f);

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            font = Content.Load<SpriteFont>("Fonts/EditorFont");

            // Full-screen image shown in place of the world on the trial features screen.
            featuresScreen = Content.Load<Texture2D>("Menu/Features");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Initializes the Gamer Profile that holds save data for the game
        /// </summary>
        public void SetupGamerProfile()
        {
            PlayerProfile profile = new PlayerProfile(this, Services);
            Components.Add(profile);
        }

        /// <summary>
        /// Finds and returns the title safe area within the viewport determined by the
        /// percentage provided.  I.e., 80% of the screen as title safe.
        /// </summary>
        public Rectangle GetTitleSafeArea(float percent)
        {
            Rectangle retArea;
            float edge;

            Viewport vp = graphics.GraphicsDevice.Viewport;
            retArea = new Rectangle(vp.X, GraphicsDevice.Viewport.Y,
                GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            //Edge length of unused title safe area
            edge = (1f - percent) / 2f;

            //Adjust dimensions to total safe area
            retArea.X = (int)(edge * retArea.Width);
            // The origin becomes half of the unused margin, measured from 0 rather than from the
            // viewport's own X and Y. For example, percent 0.95 on a height of 720 gives edge
            // 0.025 and Y = 18; casts truncate toward zero.
            retArea.Y = (int)(edge * retArea.Height);
            // The size shrinks to the percentage, so 0.95 of 1280 is 1216 and the area ends at 32
            // + 1216 = 1248, leaving 32 pixels on each side.
            retArea.Width = (int)(percent * retArea.Width);
            retArea.Height = (int)(percent * retArea.Height);

            return retArea;
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Requests raised on the previous frame are handled first, so a Quit chosen in the
            // menu exits before any further state update.
            if (this.quitGame == true)
                this.Exit();

            // In other states the flag stays set, so it waits until play or game over is the
            // current state.
            if (this.quitToMenu == true)
            {
                if (this.gameState == EGameState.GAME || this.gameState == EGameState.GAMEOVER)
                {
                    this.gameState = EGameState.MENU;
                    this.quitToMenu = false;
                    this.onFeatures = false;
                }
            }

            // When no manual pause is in force, pause is recomputed every frame.
            if (manPause == false)
            {
                if (this.gameState != EGameState.SPLASH)
                {
                    // Before Start has been pressed on the menu, a missing controller does not
                    // pause; only lost focus or the guide do.
                    if (this.gameState == EGameState.MENU && this.menu.hasPressedStart == false)
                    {
                        if (this.IsActive == false || Guide.IsVisible == true)
                        {
                            this.pause = true;
                        }
                        else
                        {
                            // Regaining focus resumes game music only if it was paused;
                            // ResumeSound ignores cues in any other state.
                            this.pause = false;
                            if (this.gameMusic != null && this.gameMusic.IsPaused == true)
                            {
                                SoundManager.instance.ResumeSound(this.gameMusic);
                            }
                        }
                    }
                    else
                    {
                        // During play and on every other screen, lost focus or the open guide
                        // pause first, then a disconnected controller.
                        if (this.IsActive == false || Guide.IsVisible == true)
                        {
                            this.pause = true;
                        }
                        else if (this.inputState.IsControllerConnected() == false)
                        {
                            // A disconnected controller also sets manPause. Reconnecting alone
                            // therefore does not resume; the player has to pick Resume or press
                            // Start.
                            this.pause = true;
                            manPause = true;
                        }
                        else
                        {
                            this.pause = false;
                            if (this.gameMusic != null && this.gameMusic.IsPaused == true)
                            {
                                SoundManager.instance.ResumeSound(this.gameMusic);
                            }
                        }
                    }
                }
                else
                {
                    // On the splash screen only focus and the guide matter; the controller is
                    // never checked.
                    if (this.IsActive == true && Guide.IsVisible == false)
                    {
                        this.pause = false;
                        if (this.gameMusic != null && this.gameMusic.IsPaused == true)
                        {
                            SoundManager.instance.ResumeSound(this.gameMusic);
                        }
                    }
                    else
                    {
                        this.pause = true;
                    }
                }
            }
            // Start toggles both flags together, and only during play. The pause menu cursor goes
            // back to Resume so every pause opens on the same item. The music is resumed if
            // UpdatePause had paused it.
            if ((this.inputState.IsPadButtonHit(PadButtons.Start) == true) && (this.gameState == EGameState.GAME))
            {
                this.pause = !this.pause;
                this.manPause = !this.manPause;
                this.pauseMenu.currentSelection = EPauseMenuItems.Resume;
                if (this.gameMusic.IsPaused == true)
                {
                    SoundManager.instance.ResumeSound(this.gameMusic);
                }
            }

            // While paused, only UpdatePause runs, so the current state's world, menus and timers
            // stand still. This holds in every state, not just GAME.
            if (this.pause == false)
            {
                switch (this.gameState)
                {
                    case EGameState.SPLASH:
                        {
                            this.UpdateSplash(gameTime);
                            break;
                        }
                    case EGameState.MENU:
                        {
                            this.UpdateMenu(gameTime);
                            break;
                        }
                    case EGameState.OPTIONS:
                        {
                            this.UpdateOptions(gameTime);
                            break;
                        }
                    case EGameState.GAME:
                        {
                            this.UpdateGame(gameTime);
                            break;
                        }
                    case EGameState.CREDITS:
                        {
                            this.UpdateCredits(gameTime);
                            break;
                        }
                    case EGameState.GAMEOVER:
                        {
                            this.UpdateGameOver(gameTime);
                            break;
                        }
                    // The state is only EDITOR when Initialize created the editor.
                    case EGameState.EDITOR:
                        {
                            this.editor.Update(gameTime);
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                // Runs each paused frame whatever the state; only DrawGame draws the pause menu.
                this.UpdatePause(gameTime);
            }
                        
            // Updates the registered components: gamer services, input, sound and the player
            // profile.
            base.Update(gameTime);
        }

        /// <summary>
        /// Updates the game itself
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateGame(GameTime gameTime)
        {
            // Fetches and plays a new game music cue once the previous one has run to its end, so
            // the music repeats during play.
            if ((this.gameMusic != null) && (this.gameMusic.IsStopped == true))
            {
                this.gameMusic = SoundManager.instance.PlaySound("GameMusic");
            }

            // The world advances before the game over and completion checks, so they see this
            // frame's results.
            this.world.Update(gameTime);

            // The switch takes effect from the next frame. The world is kept alive so
            // UpdateGameOver can dispose it once the screen times out.
            if (PlayerProfile.instance.IsGameOver())
            {
                this.gameState = EGameState.GAMEOVER;
            }
            // Finishing the game resets the profile's progress, tears down the world, swaps game
            // music for menu music and saves before the credits are shown.
            if (this.world.completedGame == true)
            {
                PlayerProfile.instance.ResetAll();
                world.completedGame = false;
                this.world.Quit();
                this.world.Dispose();
                this.world = null;
                SoundManager.instance.StopSound(this.gameMusic);
                this.menuMusic = SoundManager.instance.PlaySound("MenuMusic");
                PlayerProfile.instance.SaveProfile(true, 54);
                this.gameState = EGameState.CREDITS;
            }
            // In trial mode the world can raise trialQuit. That switches DrawGame to the features
            // screen, and the flag is cleared at once so this branch is entered only once.
            if (PlayerProfile.instance.isInTrialMode == true)
            {
                if (world.trialQuit == true)
                {
                    world.trialQuit = false;
                    onFeatures = true;
                }
                else
                {
                    if (onFeatures == true)
                    {
                        float time = (float)(gameTime.ElapsedGameTime.TotalSeconds);


                        // Frame times add up; at 60 frames per second, 5 seconds is about 300
                        // frames.
                        featuresTime += time;


                        // A and X only act after 5 seconds. They are read with IsPadButtonDown, so
                        // a button still held at that moment counts.
                        if (featuresTime >= 5)
                        {

                            // A plays the select sound and tears down the world. Update performs
                            // the switch to the menu on the next frame through quitToMenu.
                            if (inputState.IsPadButtonDown(PadButtons.A))
                            {
                                menuSelect = SoundManager.instance.PlaySound("MenuSelect");
                                featuresTime = 0f;
                                quitToMenu = true;
                                this.world.Quit();
                                this.world.Dispose();
                                this.world = null;
                                SoundManager.instance.StopSound(this.gameMusic);
                                this.menuMusic = SoundManager.instance.PlaySound("MenuMusic");
                            }
                            // X does the same teardown without the select sound, then starts the
                            // purchase through the profile.
                            if (inputState.IsPadButtonDown(PadButtons.X))
                            {
                                featuresTime = 0f;
                                quitToMenu = true;
                                this.world.Quit();
                                this.world.Dispose();
                                this.world = null;
                                SoundManager.instance.StopSound(this.gameMusic);
                                this.menuMusic = SoundManager.instance.PlaySound("MenuMusic");
                                PlayerProfile.instance.PurchaseGame();
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Updates the game over screen
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateGameOver(GameTime gameTime)
        {
            // Game music is cut immediately rather than paused; the check repeats on every frame
            // of the game over screen.
            if ((this.gameMusic != null) && (this.gameMusic.IsPlaying == true))
            {
                this.gameMusic.Stop(AudioStopOptions.Immediate);
            }
            if (PlayerProfile.instance.gamer != null)
            {
                PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.GameOver;
            }

            // The screen fades in and raises timeOut after 5 seconds, or once A is pressed after
            // the fade has finished.
            this.gameOver.Update(gameTime);
            if(this.gameOver.timeOut == true)
            {
                // The menu's level choice is taken from the last save point in the menu's
                // numbering; for example, save point 25 becomes level 24.
                this.menu.levelSelection = ConvertLevelIndex(PlayerProfile.instance.lastSavePoint);
                this.gameOver.timeOut = false;
                // Unlike quitting from the pause menu, game over does not reset the profile, so
                // lastSavePoint survives for the next attempt.
                this.quitToMenu = true;
                this.world.Quit();
                this.world.Dispose();
                this.world = null;
                this.menuMusic = SoundManager.instance.PlaySound("MenuMusic");
            }
        }

        /// <summary>
        /// Updates the splash screen
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateSplash(GameTime gameTime)
        {
            // Presence is only set when a gamer is signed in; the same guard recurs in every state
            // update.
            if (PlayerProfile.instance.gamer != null)
                PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.None;

            this.splash.Update(gameTime);

            // Once the splash reaches its last stage, the menu takes over and the menu music
            // starts. This happens once, because UpdateSplash only runs in the SPLASH state.
            if (this.splash.currentStage == SplashStage.EndSplash)
            {
                this.gameState = EGameState.MENU;
                this.menuMusic = SoundManager.instance.PlaySound("MenuMusic");
            }

        }

        /// <summary>
        /// Updates the pause screen
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdatePause(GameTime gameTime)
        {
            // The pause menu ignores input while the system guide is open.
            if (Guide.IsVisible == false)
                this.pauseMenu.Update(gameTime);

            if (PlayerProfile.instance.gamer != null)
            {
                PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.Paused;
            }

            // PauseSound only acts on a playing cue, so calling it every paused frame pauses the
            // music once.
            if (this.gameMusic != null)
                SoundManager.instance.PauseSound(this.gameMusic);

            // A choice is handled once: the flag is cleared before the switch, and the cursor
            // returns to Resume afterwards.
            if (this.pauseMenu.hasSelectedItem == true)
            {
                this.pauseMenu.hasSelectedItem = false;
                switch (this.pauseMenu.currentSelection)
                {
                    case EPauseMenuItems.Resume:
                        {
                            // Clearing both flags lets the automatic checks in Update run again
                            // from the next frame.
                            this.pause = false;
                            this.manPause = false;
                            if (this.gameMusic != null)
                                SoundManager.instance.ResumeSound(this.gameMusic);
                            break;
                        }
                    case EPauseMenuItems.Quit:
                        {
                            // Quitting from pause resets the stats, the level-start snapshot and the
                            // level, as completing the game does, before returning to the menu.
                            this.menu.levelSelection = ConvertLevelIndex(PlayerProfile.instance.lastSavePoint);
                            this.manPause = false;
                            // A lost controller also pauses the menu, options and credits, where
                            // there is no world; there Quit only ends the pause.
                            if (this.world == null)
                                break;
                            this.quitToMenu = true;
                            this.world.Quit();
                            this.world.Dispose();
                            this.world = null;
                            PlayerProfile.instance.ResetAll();
                            this.menuMusic = SoundManager.instance.PlaySound("MenuMusic");
                            if (this.gameMusic != null)
                            {
                                SoundManager.instance.StopSound(this.gameMusic);
                            }
                            break;
                        }
                    default:
                        break;
                }
                this.pauseMenu.currentSelection = EPauseMenuItems.Resume;
            }
        }

        /// <summary>
        /// Updates the main menu
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateMenu(GameTime gameTime)
        {
            
            
            if (PlayerProfile.instance.gamer != null)
            {
                PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
            }
            // The C key on a keyboard opens the credits straight from the menu.
            if (this.inputState.IsKeyPress(Keys.C) == true)
            {
                this.gameState = EGameState.CREDITS;
            }
            // Runs on the first menu frame after the profile reports it has loaded, so the options
            // screen shows the saved values.
            if(PlayerProfile.instance.profileLoaded == true && this.optionsLoaded == false)
            {
                this.optionsMenu.SetupOptionsFromSave();
                this.optionsLoaded = true;
            }

            // On a frame with a pending choice, the menu itself is not updated; the choice is
            // handled and its flag cleared.
            if (this.menu.hasSelectedItem == true)
            {
                this.menu.hasSelectedItem = false;
                switch (this.menu.currentSelection)
                {
                    // Start builds a fresh World at level index 0. SetInitialLevel is called
                    // before Initialize, and the menu music is replaced by game music.
                    case EMenuItems.Start:
                        {
                            this.gameState = EGameState.GAME;
                            this.world = new World(this, Services);
                            this.world.SetInitialLevel(0);
                            this.world.Initialize();
                            SoundManager.instance.StopSound(this.menuMusic);
                            this.gameMusic = SoundManager.instance.PlaySound("GameMusic");
                            break;
                        }
                    case EMenuItems.LevelSelect:
                        {
                            this.gameState = EGameState.GAME;
                            this.world = new World(this, Services);
                            // The menu's level number is converted to the world's index; for
                            // example, level 5 gives 4 and level 24 gives 25.
                            this.world.SetInitialLevel(ConvertToLevelIndex(this.menu.levelSelection));
                            this.world.Initialize();
                            SoundManager.instance.StopSound(this.menuMusic);
                            this.gameMusic = SoundManager.instance.PlaySound("GameMusic");
                            break;

                        }
                    case EMenuItems.Options:
                        {
                            this.gameState = EGameState.OPTIONS;
                            break;

                        }
                    case EMenuItems.Quit:
                        {
                            // Update exits the game at the start of the next frame.
                            this.quitGame = true;
                            break;

                        }
                    // Purchase goes through the profile, and the cursor moves back to Start.
                    case EMenuItems.Purchase:
                        {                            
                            PlayerProfile.instance.PurchaseGame();                            
                            this.menu.currentSelection = EMenuItems.Start;
                            break;

                        }
                    default:
                        break;
                }
            }
            else
            {
                this.menu.Update(gameTime);
            }
        }

        /// <summary>
        /// Updates the options menu
        /// </summary>
        /// <param name="gameTime"></param>
        private void UpdateOptions(GameTime gameTime)
        {
            if (PlayerProfile.instance.gamer != null)
            {
                PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.ConfiguringSettings;
            }

            if (this.optionsMenu.hasSelectedItem == true)
            {
                this.optionsMenu.hasSelectedItem = false;
                switch (this.optionsMenu.currentSelection)
                {
                    
                    // Leaving options saves the profile and puts the cursor back on
                    // ScreenReduction for the next visit.
                    case EOptionsMenuItems.MainMenu:
                        {
                            this.gameState = EGameState.MENU;
                            this.optionsMenu.currentSelection = EOptionsMenuItems.ScreenReduction;
                            PlayerProfile.instance.SaveProfile(false, -1);
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                this.optionsMenu.Update(gameTime);
            }
        }

        private void UpdateCredits(GameTime gameTime)
        {
            if (PlayerProfile.instance.gamer != null)
            {
                PlayerProfile.instance.gamer.Presence.PresenceMode = GamerPresenceMode.WatchingCredits;
            }
            // The finished check runs before credits.Update, so the reset credits already get one
            // update in the same frame.
            if (this.credits.isFinished == true)
            {
                this.gameState = EGameState.MENU;
                // The menu's level choice is refreshed from the last save point, as after game
                // over.
                this.menu.levelSelection = ConvertLevelIndex(PlayerProfile.instance.lastSavePoint);
                this.credits.Reset();
            }
            this.credits.Update(gameTime);
        }

        /// <summary>
        /// Draws the game screen
        /// </summary>
        /// <param name="gameTime"></param>
        protected override void Draw(GameTime gameTime)
        {
            //Clear screen for next editing here
            GraphicsDevice.Clear(Color.Black);

            //Instantiate the scaling matrix for the title safe area
            Matrix scale;
            Matrix pos;
                   

            // When a profile exists, the scene is scaled by its screenScale and shifted to stay
            // centred. For example, a scale of 0.9 gives 1152x648, offset by (64, 36).
            if (PlayerProfile.instance != null)
            {
                scale = Matrix.CreateScale(PlayerProfile.instance.screenScale);
                float w = 1280 * PlayerProfile.instance.screenScale;
                float h = 720 * PlayerProfile.instance.screenScale;
                pos = Matrix.CreateTranslation(new Vector3(640-(w/2), 360-(h/2), 0f)); //Centre the drawn region
            }
            else
            {
                scale = Matrix.CreateScale(1f);
                pos = Matrix.CreateTranslation(new Vector3(0, 0, 0f));

            }
            // With XNA's row-vector matrices, scale * pos scales first and then translates, so the
            // offset is in screen pixels.
            Matrix combined = scale * pos;


            //Sets up the SpriteBatch with the Scaled spritebatch buffer
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, combined);

            // Every state draws into the single batch begun above. It uses immediate sorting, so
            // sprites appear in the order they are drawn.
            switch (this.gameState)
            {
                case EGameState.SPLASH:
                    {
                        DrawSplash(gameTime);
                        break;
                    }
                case EGameState.MENU:
                    {
                        DrawMenu(gameTime);
                        break;
                    }
                case EGameState.OPTIONS:
                    {
                        DrawOptions(gameTime);
                        break;
                    }
                case EGameState.GAME:
                    {
                        DrawGame(gameTime);
                        break;
                    }
                case EGameState.CREDITS:
                    {
                        DrawCredits(gameTime);
                        break;
                    }
                case EGameState.GAMEOVER:
                    {
                        DrawGameOver(gameTime);
                        break;
                    }
                case EGameState.EDITOR:
                    {
                        this.editor.Draw(gameTime, this.spriteBatch);
                        break;
                    }
                default:
                    break;
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        private void DrawGame(GameTime gameTime)
        {
            // When paused, the pause menu replaces the world or features screen entirely rather
            // than drawing over it.
            if (this.pause == false)
            {
                if (onFeatures == false)
                {
                    this.world.Draw(gameTime, this.spriteBatch);
                }
                else
                {
                    // The features image is drawn at the origin under the same scale transform as
                    // everything else.
                    this.spriteBatch.Draw(featuresScreen, Vector2.Zero, Color.White);
                }
            }
            else
            {
                this.pauseMenu.Draw(gameTime, this.spriteBatch);
            }
            
        }

        private void DrawGameOver(GameTime gameTime)
        {
            this.gameOver.Draw(gameTime, this.spriteBatch);
        }
        
        private void DrawSplash(GameTime gameTime)
        {
            this.splash.Draw(gameTime, this.spriteBatch);
        }

        private void DrawMenu(GameTime gameTime)
        {
            this.menu.Draw(gameTime, this.spriteBatch);
        }

        private void DrawOptions(GameTime gameTime)
        {
            this.optionsMenu.Draw(gameTime, this.spriteBatch);
        }

        private void DrawCredits(GameTime gameTime)
        {
            credits.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Converts a save-point index to the menu's level number, removing one for each of the
        /// indices 21, 32 and 43 below it, which ConvertToLevelIndex never produces. So 0-9 give
        /// 1-10, 10-20 stay, 22-31 give 21-30, 33-42 give 31-40, 44-53 give 41-50, and 54 gives 50.
        /// Every other value, including 21, 32, 43 and negatives, gives 0.
        /// </summary>
        public static int ConvertLevelIndex(int levelIndex)
        {
            if (levelIndex >= 0 && levelIndex < 10)
            {
                return levelIndex + 1;
            }
            else if (levelIndex >= 10 && levelIndex < 21)
            {
                return levelIndex;
            }
            else if (levelIndex >= 22 && levelIndex < 32)
            {
                return levelIndex - 1;
            }
            else if (levelIndex >= 33 && levelIndex < 43)
            {
                return levelIndex - 2;
            }
            else if (levelIndex >= 44 && levelIndex < 54)
            {
                return levelIndex - 3;
            }
            else if (levelIndex == 54)
            {
                return levelIndex - 4;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Converts a menu level number to an index. 1-10 give 0-9, 11-20 stay, 21-30 give 22-31,
        /// 31-40 give 33-42, 41-50 give 44-53, and 51-60 give 55-64. Zero, negatives and values
        /// above 60 give 0. For example, level 21 gives 22, which ConvertLevelIndex turns back into
        /// 21.
        /// </summary>
        public static int ConvertToLevelIndex(int levelIndex)
        {
            if (levelIndex > 0 && levelIndex <= 10)
            {
                return levelIndex - 1;
            }
            else if (levelIndex > 10 && levelIndex <= 20)
            {
                return levelIndex;
            }
            else if (levelIndex > 20 && levelIndex <= 30)
            {
                return levelIndex + 1;
            }
            else if (levelIndex > 30 && levelIndex <= 40)
            {
                return levelIndex + 2;
            }
            else if (levelIndex > 40 && levelIndex <= 50)
            {
                return levelIndex + 3;
            }
            else if (levelIndex > 50 && levelIndex <= 60)
            {
                return levelIndex + 4;
            }

            return 0;
        }
    }
}
