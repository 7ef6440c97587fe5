/*
 * A gamepad-driven pause overlay with two labels, Resume Game and Quit To Main Menu. Initialize
 * loads the background, cursor and font through the menu's own content manager and measures both
 * labels. Update moves the selection on edge-detected up and down input and raises hasSelectedItem
 * on A. Draw must be called inside an open sprite batch; it centres the labels on x 640 and puts a
 * cursor image on each side of the chosen one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BananaSplit
{
    class PauseMenu : GameComponent
    {
        // Input Handler
        InputState inputHandler;
        GameServiceContainer services;
        ContentManager content;

        public EPauseMenuItems currentSelection = EPauseMenuItems.Resume;

        // Textures
        Texture2D bgImage;
        Texture2D cursor;

        // Font
        SpriteFont font;

        // Tells the screen manager that an option was pressed
        public bool hasSelectedItem = false;

        // bools for up/down input
        bool moveDown, prevMoveDown, moveUp, prevMoveUp;

        // Text Positions
        Vector2 resumeTextSize, quitTextSize;
        Cue menuMove, menuSelect;

        public override void Initialize()
        {
            bgImage = Content.Load<Texture2D>("Menu/PauseMenu");
            cursor = Content.Load<Texture2D>("EditorItems/GameThumbnail");
            font = Content.Load<SpriteFont>("Fonts/TitleScreenFont");

            // Measured once here so that Draw can centre each label by subtracting half its size.
            resumeTextSize = font.MeasureString("Resume Game");
            quitTextSize = font.MeasureString("Quit To Main Menu");

            base.Initialize();
        }

        public PauseMenu(Game game, GameServiceContainer serv) : base(game)
        {
            inputHandler = InputState.instance;
            services = serv;
            // Assets load through a ContentManager private to this menu, rooted at the Content
            // folder.
            content = new ContentManager(serv, "Content");
        }

        public ContentManager Content
        {
            get { return content; }
        }


        public override void Update(GameTime gameTime)
        {
            // A to select option
            if (inputHandler.IsPadButtonHit(PadButtons.A))
            {
                // Nothing in this class clears this flag again.
                hasSelectedItem = true;
                menuSelect = SoundManager.instance.PlaySound("MenuSelect");
            }

            // Menu Navigation
            if (inputHandler.IsPadButtonHit(PadButtons.DPadDown) || inputHandler.GetAnalogueStick(PadButtons.LeftStick).Y <= -0.5f)
            {
                moveDown = true;
            }

            // The stick counts as a press once it passes half deflection, 0.5 in either direction,
            // alongside the d-pad.
            if (inputHandler.IsPadButtonHit(PadButtons.DPadUp) || inputHandler.GetAnalogueStick(PadButtons.LeftStick).Y >= 0.5f)
            {
                moveUp = true;
            }
            
            // The selection moves only on the frame the input turns on, so a held stick steps
            // once. If down and up arrive in the same frame, down wins.
            if (moveDown && !prevMoveDown)
            {
                // Down from Quit wraps to Resume; otherwise the enum value steps up by one.
                if (currentSelection != EPauseMenuItems.Quit)
                {
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    currentSelection = currentSelection + 1;
                }
                else
                {
                    currentSelection = EPauseMenuItems.Resume;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                }
            }
            else if (moveUp && !prevMoveUp)
            {
                // Up from Resume wraps to Quit; otherwise the enum value steps down by one.
                if (currentSelection != EPauseMenuItems.Resume)
                {
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                    currentSelection = currentSelection - 1;
                }
                else
                {
                    currentSelection = EPauseMenuItems.Quit;
                    menuMove = SoundManager.instance.PlaySound("MenuMove");
                }
            }

            // The raw flags are copied for edge detection and then cleared, so they must be
            // rebuilt from input every frame.
            prevMoveDown = moveDown;
            prevMoveUp = moveUp;

            moveUp = false;
            moveDown = false;


            base.Update(gameTime);
        }

        public void Draw(GameTime gt, SpriteBatch sb)
        {
            // BG
            sb.Draw(bgImage, new Vector2(0,0), Color.White);

            // Text
            sb.DrawString(font, "Resume Game", new Vector2(640,575) - (resumeTextSize/2), Color.Black);
            sb.DrawString(font, "Quit To Main Menu", new Vector2(640,625) - (quitTextSize/2), Color.Black);

            Vector2 left = Vector2.Zero, right = Vector2.Zero;
            switch (currentSelection)
            {
                case EPauseMenuItems.Resume:
                {
                    // Example with a 64 by 32 cursor: left lands at (476, 559), ending 100 pixels
                    // left of centre, and right lands at (740, 559), starting 100 pixels right of
                    // it. Both are centred vertically on the label's line.
                    left = new Vector2(640, 575) - new Vector2((100 + cursor.Width), (cursor.Height / 2));
                    right = new Vector2(640, 575) + new Vector2((100), (-cursor.Height / 2));
                } break;

                case EPauseMenuItems.Quit:
                {
                    left = new Vector2(640, 625) - new Vector2((100 + cursor.Width), (cursor.Height / 2));
                    right = new Vector2(640, 625) + new Vector2((100), (-cursor.Height / 2));
                } break;
            }

            sb.Draw(cursor, left, Color.White);
            sb.Draw(cursor, right, Color.White);
        }


    }
}
