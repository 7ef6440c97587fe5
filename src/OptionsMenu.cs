/*
 * Runs the options screen: the player moves a cursor over four rows (screen size, effects volume,
 * music volume and main menu) and adjusts the first three with left and right. Update turns pad
 * and stick input into one-shot moves, writes changed values straight into the PlayerProfile
 * singleton and applies volumes through SoundManager. Draw renders the rows, a pair of cursors and
 * the value of the selected row. Initialize must run before Draw, since it loads the font and
 * textures that Draw and the centring use. Confirming only raises hasSelectedItem and sets
 * currentSelection; this class does nothing else with them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    class OptionsMenu : GameComponent
    {
        #region variables

        /// <summary>
        /// Shared input singleton, read on each Update.
        /// </summary>
        InputState inputHandler;
        SpriteFont font;

        GameServiceContainer services;
        
        ContentManager content;
        public ContentManager Content
        {
            get { return content; }
        }

        Texture2D bgImage, cursor;

        Cue menuMove, menuSelect;

        #endregion

        public EOptionsMenuItems currentSelection;

        bool changingScreen, changingSFX, changingMusic;
        public bool hasSelectedItem;

        bool moveDown, prevMoveDown;
        bool moveUp, prevMoveUp;
        bool moveLeft, prevMoveLeft;
        bool moveRight, prevMoveRight;

        float sfxVolume = 1.0f, musicVolume = 1.0f;

        // Measure strings (for aligning centre)
        private Vector2 screenTextSize, sfxTextSize, musicTextSize, mainTextSize;

        public OptionsMenu(Game game, GameServiceContainer serv) : base(game)
        {
            // Input
            inputHandler = InputState.instance;

            services = serv;
            // A new ContentManager rooted at Content, so this menu loads its assets through its
            // own instance.
            content = new ContentManager(serv, "Content");
        }

        public override void Initialize()
        {
            // load images and font here
            bgImage = Content.Load<Texture2D>("Menu/OptionsMenu");
            cursor = Content.Load<Texture2D>("EditorItems/GameThumbnail");
            font = Content.Load<SpriteFont>("Fonts/TitleScreenFont");

            // Measured once so Draw can centre each label by subtracting half its size.
            screenTextSize          = font.MeasureString("Screen Size");
            sfxTextSize             = font.MeasureString("SFX Volume");
            musicTextSize           = font.MeasureString("Music Volume");
            mainTextSize            = font.MeasureString("Main Menu");

            base.Initialize();
        }

        /// <summary>
        /// Copies the stored volumes into the local fields Draw shows and applies them to the SFX
        /// and Music sound categories.
        /// </summary>
        public void SetupOptionsFromSave()
        {
            sfxVolume = PlayerProfile.instance.effectsVol;
            musicVolume = PlayerProfile.instance.musicVol;

            SoundManager.instance.ChangeCategoryVolume("SFX", sfxVolume);
            SoundManager.instance.ChangeCategoryVolume("Music", musicVolume);
        }

        public override void Update(GameTime gameTime)
        {
            // A confirms whichever row is selected.
            if (inputHandler.IsPadButtonHit(PadButtons.A))
            {
                hasSelectedItem = true;
                menuSelect = SoundManager.instance.PlaySound("MenuSelect");
            }

            // B always confirms MainMenu; if A and B are hit on the same frame, B runs second and
            // MainMenu wins.
            if (inputHandler.IsPadButtonHit(PadButtons.B))
            {
                hasSelectedItem = true;
                currentSelection = EOptionsMenuItems.MainMenu;
                menuSelect = SoundManager.instance.PlaySound("MenuSelect");
            }

            // A stick held past half deflection sets its flag every frame, so a move is acted on
            // only on the frame the flag turns on, compared with the prev flags below.
            if (inputHandler.IsPadButtonHit(PadButtons.DPadDown) || inputHandler.GetAnalogueStick(PadButtons.LeftStick).Y <= -0.5)
            {
                moveDown = true;
            }
            if (inputHandler.IsPadButtonHit(PadButtons.DPadLeft) || inputHandler.GetAnalogueStick(PadButtons.LeftStick).X <= -0.5)
            {
                moveLeft = true;
            }
            if (inputHandler.IsPadButtonHit(PadButtons.DPadRight) || inputHandler.GetAnalogueStick(PadButtons.LeftStick).X >= 0.5)
            {
                moveRight = true;
            }
            if (inputHandler.IsPadButtonHit(PadButtons.DPadUp) || inputHandler.GetAnalogueStick(PadButtons.LeftStick).Y >= 0.5)
            {
                moveUp = true;
            }

            // Down is checked first, so if down and up are both new on one frame, only down
            // counts.
            if (moveDown && !prevMoveDown)
            {
                if (currentSelection != EOptionsMenuItems.MainMenu)
                {
                    // Steps by enum value; from MainMenu it wraps to ScreenReduction, and up wraps
                    // the other way.
                    currentSelection = currentSelection + 1;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                }
                else
                {
                    currentSelection = EOptionsMenuItems.ScreenReduction;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                }
            }
            else if (moveUp && !prevMoveUp)
            {
                if (currentSelection != EOptionsMenuItems.ScreenReduction)
                {
                    currentSelection = currentSelection - 1;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                }
                else
                {
                    currentSelection = EOptionsMenuItems.MainMenu;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                }
            }

            // changingScreen, changingSFX and changingMusic only mirror which row is selected, and
            // they pick the value Draw shows.
            if (currentSelection == EOptionsMenuItems.ScreenReduction)
            {
                changingScreen = true;
                if (moveLeft && !prevMoveLeft)
                {
                    // Screen scale moves in 0.01 steps and is clamped to 0.8 to 1.0; left wins if
                    // both sides are new on the same frame.
                    PlayerProfile.instance.screenScale -= 0.01f;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    if (PlayerProfile.instance.screenScale < 0.8f)
                    {
                        PlayerProfile.instance.screenScale = 0.8f;
                    }
                }
                else if (moveRight && !prevMoveRight)
                {
                    PlayerProfile.instance.screenScale += 0.01f;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    if (PlayerProfile.instance.screenScale > 1.0f)
                    {
                        PlayerProfile.instance.screenScale = 1.0f;
                    }
                }
            }
            else
            {
                changingScreen = false;
            }

            if (currentSelection == EOptionsMenuItems.SFX)
            {
                changingSFX = true;
                if (moveLeft && !prevMoveLeft)
                {
                    // Volumes move in 0.1 steps within 0 to 1, then the cached copy is updated and
                    // pushed to the SFX category straight away.
                    PlayerProfile.instance.effectsVol -= 0.1f;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    if (PlayerProfile.instance.effectsVol < 0)
                    {
                        PlayerProfile.instance.effectsVol = 0;
                    }

                    sfxVolume = PlayerProfile.instance.effectsVol;
                    SoundManager.instance.ChangeCategoryVolume("SFX", sfxVolume);
                }
                else if (moveRight && !prevMoveRight)
                {
                    PlayerProfile.instance.effectsVol += 0.1f;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    if (PlayerProfile.instance.effectsVol > 1.0f)
                    {
                        PlayerProfile.instance.effectsVol = 1.0f;
                    }

                    sfxVolume = PlayerProfile.instance.effectsVol;
                    SoundManager.instance.ChangeCategoryVolume("SFX", sfxVolume);
                }
            }
            else
            {
                changingSFX = false;
            }

            if (currentSelection == EOptionsMenuItems.Music)
            {
                changingMusic = true;
                if (moveLeft && !prevMoveLeft)
                {
                    // Same steps and range as effects, applied to the Music category.
                    PlayerProfile.instance.musicVol -= 0.1f;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    if (PlayerProfile.instance.musicVol < 0)
                    {
                        PlayerProfile.instance.musicVol = 0;
                    }

                    musicVolume = PlayerProfile.instance.musicVol;
                    SoundManager.instance.ChangeCategoryVolume("Music", musicVolume);
                }
                else if (moveRight && !prevMoveRight)
                {
                    PlayerProfile.instance.musicVol += 0.1f;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    if (PlayerProfile.instance.musicVol > 1.0f)
                    {
                        PlayerProfile.instance.musicVol = 1.0f;
                    }

                    musicVolume = PlayerProfile.instance.musicVol;
                    SoundManager.instance.ChangeCategoryVolume("Music", musicVolume);
                }
            }
            else
            {
                changingMusic = false;
            }

            // The prev flags keep this frame's raw input for edge detection, then the flags are
            // cleared so a released input reads false next frame.
            prevMoveDown = moveDown;
            prevMoveUp = moveUp;
            prevMoveLeft = moveLeft;
            prevMoveRight = moveRight;
            moveUp = false;
            moveDown = false;
            moveLeft = false;
            moveRight = false;

            base.Update(gameTime);
        }

        /// <summary>
        /// Not an override; it draws into a SpriteBatch the caller has already begun, since it
        /// calls no Begin or End.
        /// </summary>
        public void Draw(GameTime gt, SpriteBatch sb)
        {
            sb.Draw(bgImage, new Vector2(0, 0), Color.White);

            // Rows are centred on x 640, 50 pixels apart starting at y 500.
            sb.DrawString(font, "Screen Size",          new Vector2(640, 500) - screenTextSize / 2, Color.Black);
            sb.DrawString(font, "SFX Volume",           new Vector2(640, 550) - sfxTextSize / 2, Color.Black);
            sb.DrawString(font, "Music Volume",         new Vector2(640, 600) - musicTextSize / 2, Color.Black);
            sb.DrawString(font, "Main Menu",            new Vector2(640, 650) - mainTextSize / 2, Color.Black);
            

            Vector2 cursorPos, cursorPos2;
            cursorPos = cursorPos2 = Vector2.Zero;

            switch (currentSelection)
            {
                case EOptionsMenuItems.ScreenReduction:
                    // Two copies of the cursor flank the row: one ends 120 pixels left of centre,
                    // the other starts 120 pixels right of it, and both are centred vertically on
                    // the row.
                    cursorPos = new Vector2(640, 500) - new Vector2(120 + cursor.Width, cursor.Height / 2);
                    cursorPos2 = new Vector2(640, 500) + new Vector2(120, -cursor.Height / 2);
                    break;
                case EOptionsMenuItems.SFX:
                    cursorPos = new Vector2(640, 550) - new Vector2(120 + cursor.Width, cursor.Height / 2);
                    cursorPos2 = new Vector2(640, 550) + new Vector2(120, -cursor.Height / 2);
                    break;
                case EOptionsMenuItems.Music:
                    cursorPos = new Vector2(640, 600) - new Vector2(120 + cursor.Width, cursor.Height / 2);
                    cursorPos2 = new Vector2(640, 600) + new Vector2(120, -cursor.Height / 2);
                    break;
                case EOptionsMenuItems.MainMenu:
                    cursorPos = new Vector2(640, 650) - new Vector2(120 + cursor.Width, cursor.Height / 2);
                    cursorPos2 = new Vector2(640, 650) + new Vector2(120, -cursor.Height / 2);
                    break;
            }
            if (changingScreen)
            {
                // The value sits 25 pixels below its row; scale shows as a whole percent, so 1.0
                // reads as < 100% >.
                Vector2 temp = font.MeasureString("< " + Convert.ToString((int)(PlayerProfile.instance.screenScale * 100.0f)) + "% >");
                sb.DrawString(font, "< " + Convert.ToString((int)(PlayerProfile.instance.screenScale * 100.0f)) + "% >", new Vector2(640, 525) - temp / 2, Color.Black);
            }
            else if (changingSFX)
            {
                // Volume shows as 0 to 10 by truncating ten times its value, so 0.5 reads as < 5
                // >.
                Vector2 temp = font.MeasureString("< " + Convert.ToString((int)(sfxVolume * 10)) + " >");
                sb.DrawString(font, "< " + Convert.ToString((int)(sfxVolume * 10)) + " >", new Vector2(640, 575) - temp / 2, Color.Black);
            }
            else if (changingMusic)
            {
                Vector2 temp = font.MeasureString("< " + Convert.ToString((int)(musicVolume * 10)) + " >");
                sb.DrawString(font, "< " + Convert.ToString((int)(musicVolume * 10)) + " >", new Vector2(640, 625) - temp / 2, Color.Black);
            }

            // Cursors are drawn last, over the text.
            sb.Draw(cursor, cursorPos, Color.White);
            sb.Draw(cursor, cursorPos2, Color.White);
        }
    }
}
