/*
 * Runs two timed splash stages: first a centred logo, then a centred line of text. For each stage,
 * Update counts a timer up in milliseconds until it reaches 1500, then back down to 0, and then
 * advances currentStage. Draw uses the same timer for the alpha, so each item fades in and out.
 * Initialize must run before Draw, because it loads the assets and measures the text. In any stage
 * past these two, nothing is updated or drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace BananaSplit
{
    class SplashMenu : GameComponent
    {
        GameServiceContainer services;
        ContentManager content;
        public ContentManager Content
        {
            get
            {
                return this.content;
            }
        }

        public SplashMenu(Game game, GameServiceContainer serv)
            : base(game)
        {
            services = serv;
            content = new ContentManager(serv, "Content");
        }


        Texture2D logo;
        SpriteFont font;
        bool firstHalf = true;
        float timer;
        public SplashStage currentStage;

        public override void Initialize()
        {
            logo = Content.Load<Texture2D>(@"Menu/TORBENIA");
            font = Content.Load<SpriteFont>(@"Fonts/BRITEDEXFont");

            // The string is measured once so Draw can centre it by subtracting half its size.
            textSize = font.MeasureString(@"www.gamestudio.example");
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            float timeMillis = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (currentStage == SplashStage.Notice)
            {
                if (firstHalf)
                    timer += timeMillis;
                else
                    timer -= timeMillis;

                // The timer can overshoot 1500 by up to one frame; at 60 fps each stage lasts
                // about 3 s, 90 frames up and 90 down.
                if (timer >= 1500)
                    firstHalf = false;

                if (!firstHalf && timer <= 0.0f)
                {
                    firstHalf = true;
                    timer = 0.0f;
                    // Resetting firstHalf and timer lets the next stage start again at zero alpha.
                    currentStage++;
                }
            }
            else if (currentStage == SplashStage.Boss)
            {
                if (firstHalf)
                    timer += timeMillis;
                else
                    timer -= timeMillis;

                if (timer >= 1500)
                    firstHalf = false;

                if (!firstHalf && timer <= 0.0f)
                {
                    firstHalf = true;
                    timer = 0.0f;
                    currentStage++;
                }
            }

            base.Update(gameTime);
        }

        Vector2 textSize;

        public void Draw(GameTime gt, SpriteBatch sb)
        {
            if (currentStage == SplashStage.Notice)
            {
                // 640 by 360 is the middle of a 1280 by 720 screen, so subtracting half the logo
                // size centres it.
                sb.Draw(logo, new Vector2(640 - (logo.Width / 2), 360 - (logo.Height / 2)), new Color(255, 255, 255, timer / 1000));
            }
            else if (currentStage == SplashStage.Boss)
            {
                sb.DrawString(font, "www.gamestudio.example", new Vector2(640, 340) - (textSize / 2), new Color(255, 255, 255, timer / 1000));
            }
        }
    }
}
