using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace BananaSplit
{
    /// <summary>
    /// Title menu component: waits for Start on any pad, binds that pad as the controlling player,
    /// then handles item navigation, level choice and selection flags read by the game.
    /// </summary>
    class Menu : GameComponent
    {
        /// <summary>
        /// Contains the input state entity.
        /// </summary>
        private InputState inputHandler;
        /// <summary>
        /// Contains the game service container.
        /// </summary>
        private GameServiceContainer services;
        /// <summary>
        /// Contains the content manager.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// Contains the content manager.
        /// </summary>
        /// <value>The content.</value>
        public ContentManager Content
        {
            get
            {
                return content;
            }
        }

        /// <summary>
        /// Contains the current menu item selected.
        /// </summary>
        public EMenuItems currentSelection;

        /// <summary>
        /// Contains the background image for the menu.
        /// </summary>
        private Texture2D bgImage;
        /// <summary>
        /// Contains the cursor image for the menu.
        /// </summary>
        private Texture2D cursor;

        /// <summary>
        /// Contains the main menu font.
        /// </summary>
        private SpriteFont font;

        /// <summary>
        /// Contains whether an item has been selected in the menu.
        /// </summary>
        public bool hasSelectedItem = false;
        /// <summary>
        /// Contains whether the user has pressed a button to start the game.
        /// </summary>
        public bool hasPressedStart = false;
        /// <summary>
        /// Contains whether the user has selected to change the level.
        /// </summary>
        private bool changingLevel = false;

        /// <summary>
        /// Contains the level selection for starting the game.
        /// </summary>
        public int levelSelection = -1;

        /// <summary>
        /// Contains the input to move down within the menu.
        /// </summary>
        private bool moveDown = false;
        /// <summary>
        /// Contains the previous move down action.
        /// </summary>
        private bool prevMoveDown = false;
        /// <summary>
        /// Contains the input to move up within the menu.
        /// </summary>
        private bool moveUp = false;
        /// <summary>
        /// Contains the previous move up action.
        /// </summary>
        private bool prevMoveUp = false;
        /// <summary>
        /// Contains the input to move left within the menu.
        /// </summary>
        private bool moveLeft = false;
        /// <summary>
        /// Contains the previous move left action.
        /// </summary>
        private bool prevMoveLeft = false;
        /// <summary>
        /// Contains the input to move right within the menu.
        /// </summary>
        private bool moveRight = false;
        /// <summary>
        /// Contains the previous move right action.
        /// </summary>
        private bool prevMoveRight = false;

        /// <summary>
        /// Contains the storage device for the save file.
        /// </summary>
        private StorageDevice device;

        /// <summary>
        /// Contains the size of the 'new game' text.
        /// </summary>
        private Vector2 newTextSize;
        /// <summary>
        /// Contains the size of the 'select level' text.
        /// </summary>
        private Vector2 loadTextSize;
        /// <summary>
        /// Contains the size of the 'options' text.
        /// </summary>
        private Vector2 optionsTextSize;
        /// <summary>
        /// Contains the size of the 'quit' text.
        /// </summary>
        private Vector2 quitTextSize;
        /// <summary>
        /// Contains the size of the 'buy full version' text.
        /// </summary>
        private Vector2 purchaseTextSize;

        /// <summary>
        /// Contains the menu move sound.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.Cue menuMove;
        /// <summary>
        /// Contains the menu select sound.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.Cue menuSelect;

        /// <summary>
        /// Initializes a new instance of the <see cref="Menu"/> class.
        /// </summary>
        /// <param name="game">The game.</param>
        /// <param name="serv">The serv.</param>
        public Menu( Game game, GameServiceContainer serv )
            : base( game )
        {
            //Initialise the input handler.
            inputHandler = InputState.instance;

            //Set the services.
            services = serv;
            // A separate content manager rooted at "Content", so menu assets load and unload apart
            // from level content.
            content = new ContentManager( serv, "Content" );
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        public override void Initialize()
        {
            // Assets load here rather than in the constructor, so Initialize must run before Draw;
            // Draw dereferences bgImage, cursor and font with no null check.
            bgImage = Content.Load<Texture2D>( "Menu/MainMenu" );
            cursor = Content.Load<Texture2D>( "EditorItems/GameThumbnail" );
            font = Content.Load<SpriteFont>( "Fonts/TitleScreenFont" );

            //Measure the top level strings.
            newTextSize = font.MeasureString( "New Game" );
            // String sizes are measured once here; Draw centres each label by subtracting half its
            // size from a fixed point.
            loadTextSize = font.MeasureString( "Select Level" );
            optionsTextSize = font.MeasureString( "Options" );
            quitTextSize = font.MeasureString( "Quit Game" );
            purchaseTextSize = font.MeasureString( "Buy Full Version" );

            base.Initialize();
        }
         
        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update( GameTime gameTime )
        {
            //If the player hasn't pressed start.
            if (!hasPressedStart)
            {
                //For each player connected.
                for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
                {
                    //If the start button is pressed.
                    if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed)
                    {
                        //Start the game.
                        menuSelect = SoundManager.instance.PlaySound("MenuSelect");
                        // The first pad found pressing Start, scanning from One to Four, becomes
                        // the controlling pad; later input is read through InputState for that pad
                        // only.
                        hasPressedStart = true;
                        inputHandler.SetPlayerIndex(index);

                        // Storage selection starts as soon as a player is bound, because the
                        // selector needs the player index just set.
                        PlayerProfile.instance.SelectStorageDevice();

                        //Break the loop.
                        break;
                    }
                }
            }
            else
            {
                //User has pressed the select button.
                if (inputHandler.IsPadButtonHit(PadButtons.A))
                {
                    // The select flag is only set here, never cleared in this class, so the owner
                    // must reset hasSelectedItem after acting on it.
                    hasSelectedItem = true;
                    menuSelect = SoundManager.instance.PlaySound("MenuSelect");
                }

                //If the down button is pressed or the player moves the analogue.
                if( inputHandler.IsPadButtonHit( PadButtons.DPadDown ) || inputHandler.GetAnalogueStick( PadButtons.LeftStick ).Y <= -0.5f )
                {
                    // Stick values of 0.5 or more count as a press; the prev* flags below turn a
                    // held stick into a single step.
                    moveDown = true;
                }
                //If the left button is pressed or the player moves the analogue.
                if( inputHandler.IsPadButtonHit( PadButtons.DPadLeft ) || inputHandler.GetAnalogueStick( PadButtons.LeftStick ).X <= -0.5f )
                {
                    moveLeft = true;
                }
                //If the right button is pressed or the player moves the analogue.
                if( inputHandler.IsPadButtonHit( PadButtons.DPadRight ) || inputHandler.GetAnalogueStick( PadButtons.LeftStick ).X >= 0.5f )
                {
                    moveRight = true;
                }
                //If the up button is pressed or the player moves the analogue.
                if( inputHandler.IsPadButtonHit( PadButtons.DPadUp ) || inputHandler.GetAnalogueStick( PadButtons.LeftStick ).Y >= 0.5f )
                {
                    moveUp = true;
                }

                //If the user has selected to move upwards/downwards.
                if (moveDown && !prevMoveDown)
                {
                    //Depending on whether the user has demo profile.
                    if (!PlayerProfile.instance.isInTrialMode)
                    {
                        //If the selection isn't the bottom item.
                        if (currentSelection != EMenuItems.Quit)
                        {
                            //Move downwards.
                            currentSelection++;
                            // The full game has four items, Start to Quit; wrapping from Quit
                            // returns to Start.
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                        else
                        {
                            currentSelection = EMenuItems.Start;
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                    }
                    else
                    {
                        //If the selection isn't the bottom item.
                        if (currentSelection != EMenuItems.Purchase)
                        {
                            //Move downwards.
                            currentSelection++;
                            // Trial mode adds Purchase after Quit, so the wrap point moves from
                            // Quit to Purchase.
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                        else
                        {
                            currentSelection = EMenuItems.Start;
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                    }
                }
                else if (moveUp && !prevMoveUp)
                {
                    //Depending on whether the user has demo profile.
                    if (!PlayerProfile.instance.isInTrialMode)
                    {
                        //If the selection isn't the top item.
                        if (currentSelection != EMenuItems.Start)
                        {
                            //Move upwards.
                            currentSelection--;
                            // Relies on EMenuItems values being consecutive in display order,
                            // since ++ and -- step between them.
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                        else
                        {
                            currentSelection = EMenuItems.Quit;
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                    }
                    else
                    {
                        //If the selection isn't the top item.
                        if (currentSelection != EMenuItems.Start)
                        {
                            //Move upwards.
                            currentSelection--;
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                        else
                        {
                            // In trial mode, going up from Start wraps to Purchase, the extra last
                            // item.
                            currentSelection = EMenuItems.Purchase;
                            menuMove = SoundManager.instance.PlaySound("MenuMove");
                        }
                    }
                }

                //If the user is changing the level.
                if (currentSelection == EMenuItems.LevelSelect)
                {
                    // Level choice is active whenever the cursor rests on Select Level; left and
                    // right change levelSelection only then.
                    changingLevel = true;

                    //If the level selection hasn't been changed
                    if (levelSelection == -1)
                    {
                        //Set it to player's current level.
                        levelSelection = BananaSplit.ConvertLevelIndex(PlayerProfile.instance.lastSavePoint);
                    }

                    //If the user has selected to move left.
                    if (moveLeft && !prevMoveLeft)
                    {
                        //Move the level selection backwards.
                        levelSelection--;
                        menuMove = SoundManager.instance.PlaySound("MenuMove");
                        // Levels run from 1 to the last save point; going below 1 jumps to the
                        // last save point. For example, with a save point of 3, pressing left from
                        // 1 gives 3.
                        if (levelSelection <= 0)
                        {
                            levelSelection = BananaSplit.ConvertLevelIndex(PlayerProfile.instance.lastSavePoint);
                        }
                    }
                    //If the user has selected to move right.
                    else if (moveRight && !prevMoveRight)
                    {
                        //Move the level selection forwards.
                        levelSelection++;
                        menuMove = SoundManager.instance.PlaySound("MenuMove");
                        // Going past the last save point wraps to 1, so only unlocked levels can
                        // be chosen.
                        if (levelSelection > BananaSplit.ConvertLevelIndex(PlayerProfile.instance.lastSavePoint))
                        {
                            levelSelection = 1;
                        }
                    }
                }
                else
                {
                    changingLevel = false;
                }

                //Store the previous inputs.
                prevMoveDown = moveDown;
                prevMoveUp = moveUp;
                prevMoveLeft = moveLeft;
                prevMoveRight = moveRight;

                //Reset the inputs.
                moveUp = false;
                moveDown = false;
                moveLeft = false;
                moveRight = false;
            }

            base.Update( gameTime );
        }

        /// <summary>
        /// Renders the menu.
        /// </summary>
        /// <param name="gt">The gt.</param>
        /// <param name="sb">The sb.</param>
        public void Draw( GameTime gt, SpriteBatch sb )
        {
            //Render the background.
            sb.Draw( bgImage, new Vector2( 0, 0 ), Color.White );

            //If the player has pressed start.
            if (hasPressedStart)
            {
                //Vertical offset of the menu items.
                float offsetY = 0.0f;

                // Trial mode shows five items, so the whole list moves up 25 pixels (offsetY) to
                // stay centred around y 575.
                if (!PlayerProfile.instance.isInTrialMode)
                {
                    //Render strings.
                    sb.DrawString(font, "New Game",
                        new Vector2(640.0f, 500.0f) - newTextSize / 2.0f, Color.Black);
                    sb.DrawString(font, "Select Level",
                        new Vector2(640.0f, 550.0f) - loadTextSize / 2.0f, Color.Black);
                    sb.DrawString(font, "Options",
                        new Vector2(640.0f, 600.0f) - optionsTextSize / 2.0f, Color.Black);
                    sb.DrawString(font, "Quit Game",
                        new Vector2(640.0f, 650.0f) - quitTextSize / 2.0f, Color.Black);
                }
                else
                {
                    offsetY = -25.0f;

                    //Render strings.
                    sb.DrawString( font, "New Game",
                        new Vector2( 640.0f, 475.0f ) - newTextSize / 2.0f, Color.Black );
                    sb.DrawString( font, "Select Level",
                        new Vector2( 640.0f, 525.0f ) - loadTextSize / 2.0f, Color.Black );
                    sb.DrawString( font, "Options",
                        new Vector2( 640.0f, 575.0f ) - optionsTextSize / 2.0f, Color.Black );
                    sb.DrawString( font, "Quit Game",
                        new Vector2( 640.0f, 625.0f ) - quitTextSize / 2.0f, Color.Black );

                    //Render purchase text.
                    sb.DrawString( font, "Buy Full Version",
                        new Vector2( 640.0f, 675.0f ) - purchaseTextSize / 2.0f, Color.Black );
                }

                //Select the cursor positions based on selection.
                Vector2 firstPos = Vector2.Zero;
                Vector2 secondPos = Vector2.Zero;

                // Cursor rows use the same 50 pixel spacing and offsetY as the labels; a cursor
                // sits 80 pixels to each side of centre x 640.
                switch (currentSelection)
                {
                    case EMenuItems.Start:
                        firstPos = new Vector2(640.0f, 500.0f + offsetY) - new Vector2((80 + cursor.Width), cursor.Height / 2);
                        secondPos = new Vector2(640.0f, 500.0f + offsetY) + new Vector2(80, -cursor.Height / 2);
                        break;
                    case EMenuItems.LevelSelect:
                        firstPos = new Vector2(640.0f, 550.0f + offsetY) - new Vector2((80 + cursor.Width), cursor.Height / 2);
                        secondPos = new Vector2(640.0f, 550.0f + offsetY) + new Vector2(80, -cursor.Height / 2);
                        break;
                    case EMenuItems.Options:
                        firstPos = new Vector2(640.0f, 600.0f + offsetY) - new Vector2((80 + cursor.Width), cursor.Height / 2);
                        secondPos = new Vector2(640.0f, 600.0f + offsetY) + new Vector2(80, -cursor.Height / 2);
                        break;
                    case EMenuItems.Quit:
                        firstPos = new Vector2(640.0f, 650.0f + offsetY) - new Vector2((80 + cursor.Width), cursor.Height / 2);
                        secondPos = new Vector2(640.0f, 650.0f + offsetY) + new Vector2(80, -cursor.Height / 2);
                        break;
                    case EMenuItems.Purchase:
                        // Purchase is only reachable in trial mode, where 700 + (-25) gives y 675,
                        // the purchase label's row.
                        firstPos = new Vector2(640.0f, 700.0f + offsetY) - new Vector2((80 + cursor.Width), cursor.Height / 2);
                        secondPos = new Vector2(640.0f, 700.0f + offsetY) + new Vector2(80, -cursor.Height / 2);
                        break;
                }

                //If the player is changing the level.
                if (changingLevel)
                {
                    // The "< n >" picker is drawn at y 575 + offsetY, between the level items,
                    // while changingLevel is true.
                    Vector2 selectLevelText = font.MeasureString("< " + Convert.ToString(levelSelection) + " >");
                    sb.DrawString(font, "< " + Convert.ToString(levelSelection) + " >",
                        new Vector2(640.0f, 575.0f + offsetY) - selectLevelText / 2.0f, Color.Black);
                }
                //Render the cursor.
                sb.Draw(cursor, firstPos, Color.White);
                sb.Draw(cursor, secondPos, Color.White);
            }
            else
            {
                //Measure the text.
                Vector2 startText = font.MeasureString("Press Start");

                //Render the text.
                sb.DrawString(font, "Press Start", new Vector2(640.0f, 575.0f) -
                    startText / 2.0f, Color.Red);
            }
        }

        /// <summary>
        /// Gets the storage device.
        /// </summary>
        /// <returns></returns>
        public StorageDevice GetStorageDevice()
        {
            // Nothing in this class assigns device, so this returns null unless it is set
            // elsewhere.
            return device;
        }
    }

}
