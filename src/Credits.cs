/*
 * Runs the end-credits screen. Initialize loads the art and fills a list of text lines. Update
 * scrolls the lines upward until a fixed offset is passed, then fades in a closing image and waits
 * for A. Draw renders whichever of the two phases is active. Update and Draw share creditPos,
 * endAlpha and creditsComplete, and these three values pick the phase. Reset puts them and
 * isFinished back to their start values so the screen can run again, but it leaves the list and
 * the loaded content as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BananaSplit
{
    class Credits : GameComponent
    {
        InputState inputHandler;
        GameServiceContainer services;
        ContentManager content;
        Texture2D bgImage;
        Texture2D bgImage2;
        Texture2D lineImage;
        Texture2D endImage;
        /// <summary>
        /// Opacity of the closing image, from 0 to 255, which only rises after the scroll has
        /// finished.
        /// </summary>
        float endAlpha;
        SpriteFont font;
        /// <summary>
        /// Screen y of the first credit line; every later line sits 50 pixels lower, and the value
        /// falls as the credits scroll.
        /// </summary>
        float creditPos;
        bool creditsComplete;
        /// <summary>
        /// Set once A is hit while the closing image is fully shown; in this class only Reset
        /// clears it.
        /// </summary>
        public bool isFinished;
        public ContentManager Content { get { return content; } }

        /// <summary>
        /// Lines in display order; any line containing the &lt;T&gt; marker is drawn as a header,
        /// with its first three characters dropped and an underline added.
        /// </summary>
        List<string> creditList = new List<string>();

        public Credits(Game game, GameServiceContainer serv) : base (game)
        {
            this.inputHandler = InputState.instance;
            this.services = serv;
            // A separate ContentManager rooted at the Content folder holds everything this screen
            // loads.
            this.content = new ContentManager(serv, "Content");
        }

        public override void Initialize()
        {
            bgImage = Content.Load<Texture2D>("Menu/Credits");
            bgImage2 = Content.Load<Texture2D>("Menu/Credits2");
            lineImage = Content.Load<Texture2D>("EditorItems/WhitePixel");
            font = Content.Load<SpriteFont>("Fonts/HUDFont");
            endImage = Content.Load<Texture2D>("Menu/Thanks");

            creditPos = 530;

            creditList.Add("<T>Banana Split");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("A Nimbus Owl Studios");
            creditList.Add("Production");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Programming:");
            creditList.Add(" ");
            creditList.Add("Sam Porter");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Art:");
            creditList.Add(" ");
            creditList.Add("Jordan Reeve");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Animation Consultant:");
            creditList.Add(" ");
            creditList.Add("Lee Harlow");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Background Artwork:");
            creditList.Add(" ");
            creditList.Add("Toby Wren");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Concept Design:");
            creditList.Add(" ");
            creditList.Add("Sam Porter");
            creditList.Add("Jordan Reeve");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Level Design:");
            creditList.Add(" ");
            creditList.Add("Jordan Reeve");
            creditList.Add("Owen Reeve");
            creditList.Add("Sam Porter");
            creditList.Add("Dale Corbin (Examplesoft)");
            creditList.Add("Robin Ashby");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Music:");
            creditList.Add(" ");
            creditList.Add("<T>'Main Theme'");
            creditList.Add("Written By: Glen Reeve");
            creditList.Add("Performed By: Glen Reeve");
            creditList.Add("Adapted By: Ivan Moss");
            creditList.Add("");
            creditList.Add("<T>'Do The Banana'");
            creditList.Add("Written By: Ivan Moss");
            creditList.Add("Performed By: Ivan Moss");
            creditList.Add(" ");
            creditList.Add("<T>'Rondo Alla Turca'");
            creditList.Add("Written By: W. A. Mozart");
            creditList.Add("Performed By: Ivan Moss");
            creditList.Add("Adapted By: Ivan Moss");
            creditList.Add(" ");
            creditList.Add("<T>'Getting Medieval'");
            creditList.Add("Written By: Ivan Moss");
            creditList.Add("Performed By: Ivan Moss");
            creditList.Add(" ");
            creditList.Add("<T>Sound Effects");
            creditList.Add(" ");
            creditList.Add("The sounds in this game come");
            creditList.Add("from www.freesound.org and");
            creditList.Add("are used under the");
            creditList.Add("Creative Commons License");
            creditList.Add("(Sampling Plus 1.0)");
            creditList.Add(" ");
            creditList.Add("Remix of Work");
            creditList.Add("by Original Author:");
            creditList.Add(" ");
            creditList.Add("Foleyfan - 10001");
            creditList.Add("Clipper - 10002");
            creditList.Add("Tinwhistle - 10003");
            creditList.Add("Bassbox - 10004");
            creditList.Add("Ray Holm - 10005");
            creditList.Add("Nico Vale - 10006");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Testing:");
            creditList.Add(" ");
            creditList.Add("Ned Pell");
            creditList.Add("Kit Dunmore");
            creditList.Add(" ");
            creditList.Add(" ");
            creditList.Add("<T>Special Thanks:");
            creditList.Add(" ");
            creditList.Add("Dale Corbin");
            creditList.Add("Ross Finley");
            creditList.Add("Hugh Tanner");
            creditList.Add("www.levelsite.example");
            creditList.Add(" ");
            creditList.Add("Thanks to everyone who");
            creditList.Add("supported us while making");
            creditList.Add("this game, you rule!");
            creditList.Add(" ");
            creditList.Add(" ");

            creditList.Add("(C) Nimbus Owl Studios 2009.");

            base.Initialize();
        }
        /// <summary>
        /// These must match the start values set in Initialize so that a second run begins from the
        /// same point.
        /// </summary>
        public void Reset()
        {
            isFinished = false;
            creditsComplete = false;
            creditPos = 530;
            endAlpha = 0;
        }
        public override void Update(GameTime gameTime)
        {
            // Scroll and fade rates are per millisecond, so their speed does not depend on frame
            // rate.
            float ms = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (!creditsComplete)
            {
                // Holding A scrolls at 0.3 pixels per millisecond (300 per second) instead of 0.05
                // (50 per second).
                if (InputState.instance.IsPadButtonDown(PadButtons.A))
                    creditPos -= ms * 0.3f;
                else
                    creditPos -= ms * 0.05f;

                // Going from 530 to -4850 is 5380 pixels, which takes about 108 seconds at normal
                // speed or about 18 seconds with A held.
                if (creditPos <= -4850)
                    creditsComplete = true;
            }
            else
            {
                // At 0.1 per millisecond the fade takes about 2.55 seconds; the last step can
                // overshoot 255, so the value is clamped here before A is read.
                if (endAlpha >= 255)
                {
                    endAlpha = 255;
                    // A is only checked once the image is fully opaque, so a press during the fade
                    // has no effect.
                    if (InputState.instance.IsPadButtonHit(PadButtons.A))
                        isFinished = true;
                }
                else
                {
                    endAlpha += ms * 0.1f;
                }
            }

            base.Update(gameTime);
        }
        public void Draw(GameTime gt, SpriteBatch sb)
        {
            if (!creditsComplete)
            {
                sb.Draw(bgImage, new Vector2(0, 0), Color.White);

                for (int i = 0; i < creditList.Count; i++)
                {
                    bool headerBool = false;
                    string text = creditList[i];
                    if (creditList[i].Contains("<T>"))
                    {
                        headerBool = true;
                        text = creditList[i].Substring(3, creditList[i].Length - 3);
                    }
                    Vector2 sizeVector = font.MeasureString(text);
                    // Subtracting half the measured size centres the text on x = 640 and on its
                    // row.
                    Vector2 posVector = new Vector2(640, creditPos + (50 * i)) - sizeVector / 2;
                    sb.DrawString(font, text, posVector, Color.Black);
                    // The black copy underneath and the white copy 2 pixels up and to the left
                    // give a drop shadow.
                    sb.DrawString(font, text, posVector - new Vector2(2, 2), Color.White);

                    if (headerBool)
                    {
                        // The underline starts 40 pixels below the text's top-left corner; it is
                        // the one-pixel white texture stretched to the text width and 5 pixels
                        // high, with the same shadow offset.
                        Vector2 linePos = posVector + new Vector2(0, 40);
                        Vector2 lineposDup = linePos + new Vector2(-2, -2);
                        sb.Draw(lineImage, linePos, null, Color.Black, 0, Vector2.Zero, new Vector2(sizeVector.X, 5), SpriteEffects.None, 0);
                        sb.Draw(lineImage, lineposDup, null, Color.White, 0, Vector2.Zero, new Vector2(sizeVector.X, 5), SpriteEffects.None, 0);
                    }
                }
                // Drawn after the text, so this image sits over the scrolling lines while bgImage
                // stays behind them.
                sb.Draw(bgImage2, new Vector2(0, 0), Color.White);
            }
            else
            {
                // Fills a 1280 by 720 area with white under the closing image while it fades in.
                sb.Draw(lineImage, new Rectangle(0, 0, 1280, 720), Color.White);
                // Math.Min keeps the alpha in byte range, because Convert.ToByte throws on
                // out-of-range values and endAlpha can pass 255 for one frame before Update clamps
                // it.
                sb.Draw(endImage, Vector2.Zero, new Color(Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(Math.Min(endAlpha, 255f))));
            }
        }
    }
}
