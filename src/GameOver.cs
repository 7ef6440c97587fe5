/*
 * Game over screen that fades its image in and then tells the game to move on. Update adds elapsed
 * milliseconds to a timer and raises alpha by 0.1 per millisecond, reaching full opacity after
 * 2550 ms. After that, pressing A jumps the timer ahead. At 5000 ms the timer and alpha reset and
 * timeOut is raised for the caller to act on and clear.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace BananaSplit
{
    class GameOver : GameComponent
    {
        private InputState inputHandler;

        private GameServiceContainer services;
        private ContentManager content;
        private Texture2D bgImage;
        private SpriteFont font;

        public bool hasSelectedItem;

        private float alphaVal;
        private Color colour;

        private float timer;

        public bool timeOut = false;

        public ContentManager Content
        {
            get { return content; }
        }        

               

        /// <summary>
        /// Constructor for the GameOver screen. Requires a Game and GameServiceContainer class instances
        /// </summary>
        /// <param name="game"></param>
        /// <param name="serv"></param>
        public GameOver(Game game, GameServiceContainer serv)
            : base(game)
        {
            // Reads the shared InputState, which must already exist when this screen is
            // constructed.
            this.inputHandler = InputState.instance;

            this.services = serv;
            this.content = new ContentManager(serv, "Content");
        }

        /// <summary>
        /// Initialize method. Called by the game class. Loads/sets initial values
        /// </summary>
        public override void Initialize()
        {
            this.bgImage = this.Content.Load<Texture2D>("Menu/GameOver");

            this.font = this.Content.Load<SpriteFont>("Fonts/EditorFont");

            // White at alpha 0, so the image starts invisible.
            this.colour = new Color(255, 255, 255, 0);
                                  
            base.Initialize();
        }

        /// <summary>
        /// Update method
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            float elapsedMS = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            timer += elapsedMS;

            alphaVal += 0.1f*elapsedMS;
                
            if (alphaVal > 255)
            {
                alphaVal = 255;
            }

            colour.A = Convert.ToByte(alphaVal);

            // A is only read once the fade is complete. Forcing the timer to 5000 makes the
            // timeout fire in the same frame.
            if(alphaVal >= 255 && inputHandler.IsPadButtonHit(PadButtons.A))
            {
                timer = 5000;
            }

            if (timer >= 5000)
            {
                timer = 0;
                alphaVal = 0;
                timeOut = true;
                colour.A = Convert.ToByte(alphaVal);  
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the GameOver screen. Called by the game class
        /// </summary>
        /// <param name="gt"></param>
        /// <param name="sb"></param>
        public void Draw(GameTime gt, SpriteBatch sb)
        {
            // The tint's alpha carries the fade.
            sb.Draw(bgImage, new Vector2(0f, 0f), colour);         
        }
    }
}
