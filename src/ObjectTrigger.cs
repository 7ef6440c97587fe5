/*
 * Shows a trigger's message in a box near the top centre of the screen while the player stands in
 * the trigger. The text appears one character at a time, and the level ends when A is pressed
 * after all of it shows. Update drives the reveal and reads the A button. HandleEntityCollisions,
 * when called with the player, sets drawText, freezes the player and calls EndLevel. Draw renders
 * the box, the partial text and the button glyph, and the reveal restarts once the player no
 * longer overlaps.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BananaSplit
{
    class ObjectTrigger : Object
    {
        SpriteFont font, buttons; //for text drawing
        bool drawText;
        Texture2D background;
        Vector2 stringSize;
        /// <summary>
        /// Number of characters shown. It never passes the text length, and Draw's Substring relies
        /// on that.
        /// </summary>
        int subIndex;
        /// <summary>
        /// Seconds gathered since the last reveal step.
        /// </summary>
        float timer;
        bool pressA;
        /// <summary>
        /// Set once A is pressed with the full text showing, and never cleared again.
        /// </summary>
        bool endLevel;

        public string triggerText = "";
        public int levelID = -1;

        public ObjectTrigger(Level level, Vector2 position, int levelID, string text)
        {
            this.level = level;

            this.triggerText = text;
            this.levelID = levelID;

            this.objectType = ObjectType.Trigger;

            size.X = 64;
            size.Y = 60;

            // Initialise must run before Reset and after triggerText is set, because it measures
            // the text with the font it loads.
            this.Initialise();
            Reset(position);
        }


        public override void Initialise()
        {
            //set up the animations
            idle = new Animation(Level.Content.Load<Texture2D>(@"Sprites/Trigger/TrigRelease"), 64, 64, 0.1f, false);

            //load font
            font = Level.Content.Load<SpriteFont>(@"Fonts/EditorFont");
            buttons = Level.Content.Load<SpriteFont>(@"Fonts/ButtonImages/xboxControllerSpriteFont");

            background = level.Content.Load<Texture2D>(@"Sprites/Trigger/TriggerBackground");
            // Measured once here, so the centring uses the full text's size even while only part
            // of it is drawn.
            stringSize = font.MeasureString(triggerText);

            base.Initialise();
        }

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds; //get our elapsed time


            timer += elapsed;
            int maxSub = triggerText.Length; //maximum number of characters in string

            // A step happens when more than 0.1 s has gathered, about ten characters a second. A
            // 20-character message is fully shown after roughly two seconds.
            if (timer > 0.1)
            {
                if (subIndex < maxSub)
                {
                    subIndex++;
                }
                else
                {
                    // pressA stays true from here on, which keeps the button glyph showing.
                    pressA = true; //can press A to continue

                    // endLevel only becomes true after the whole message is showing, and only while
                    // the player is in the trigger and the text is drawn.
                    if (drawText && InputState.instance.IsPadButtonDown(PadButtons.A))
                    {
                        endLevel = true;
                    }

                }

                timer = 0;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (drawText == true)
            {
                //draw backdrop
                spriteBatch.Draw(background, new Vector2(640-background.Width / 2, 100-background.Height/2), Color.White);

                // Centring on (640, 100) uses half the full text size, so the revealed part grows
                // from the left edge of where the whole message will sit.
                spriteBatch.DrawString(font, triggerText.Substring(0, subIndex), new Vector2(640, 100) - stringSize / 2, Color.Black);

                if (pressA == true)
                {
                    // Draws one glyph from the button font at 0.4 scale, 10 pixels right of and 20
                    // above the bottom-right corner of the full text.
                    spriteBatch.DrawString(buttons, "'", new Vector2(640+10, 80) + stringSize / 2, Color.White, 0f, Vector2.Zero, 0.4f, SpriteEffects.None, 1f);
                }
            }

            base.Draw(gameTime, spriteBatch);                

        }


        public override void HandleEntityCollisions(Entity other, GameTime gameTime)
        {
            Rectangle bounds = BoundingRectangle;

            switch (other.EntityType)
            {
                case EntityType.Player:

                    Player player = (Player)other;

                    Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, player.BoundingRectangle);
                    if (depth != Vector2.Zero)
                    {
                        float absDepthX = Math.Abs(depth.X);
                        float absDepthY = Math.Abs(depth.Y);

                        // Only an overlap deeper in Y than in X counts as inside. A shallower Y
                        // overlap leaves the display state as it was.
                        if (absDepthY > absDepthX)
                        {
                            //The player is inside the trigger: show the text and hold them still.
                            player.Freeze(true);
                            drawText = true;

                            //if A button pressed... end level
                            if (endLevel == true)
                            {
                                player.EndLevel();
                            }
                        }
                    } //end if
                    else
                    {
                        // With no overlap, the text is hidden and the reveal starts again from the
                        // first character the next time.
                        drawText = false;
                        subIndex = 0;
                    }

                    previousBottom = bounds.Bottom;

                    break;
            }
        }
    } //end class
}
