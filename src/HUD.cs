/*
 * Draws the in-game heads-up display and animates a save indicator. The constructor takes the
 * shared InputState and creates its own ContentManager, and Initialize loads two panel textures,
 * the save icon and a font. SetPlayerPos and IsRescue feed what Draw shows. Setting saving starts
 * a three-second pulse that Update advances and Draw renders in the screen centre.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace BananaSplit
{
    class HUD : GameComponent
    {
        InputState inputHandler;

        private GameServiceContainer services;
        private ContentManager content;
        public ContentManager Content
        {
            get { return content;}
        }

        //Textures
        Texture2D levelsBG;
        Texture2D detailsBG;
        Texture2D saveIcon;

        //Fonts
        SpriteFont font;

        /// <summary>
        /// Setting this to true starts the save-icon pulse; Update clears it again after 3000 ms.
        /// </summary>
        public bool saving;

        private Color iconColour = Color.White;
        private float saveAlpha;
        private bool faded = true;
        private float saveTimer;

        //Rescue
        public bool isRescue;

        //Level
        private Vector2 playerPos;

        public HUD(Game game, GameServiceContainer serv) : base(game)
        {
            inputHandler = InputState.instance;

            services = serv;
            content = new ContentManager(serv, "Content");
        }

        public override void Initialize()
        {
            levelsBG = Content.Load<Texture2D>("HUD/HUD1");
            detailsBG = Content.Load<Texture2D>("HUD/HUD2");
            saveIcon = Content.Load<Texture2D>("HUD/Save");
            font = Content.Load<SpriteFont>("Fonts/HUDFont");

            base.Initialize();
        }

        public void SetPlayerPos(Vector2 pos)
        {
            playerPos = pos;
        }

        public override void Update(GameTime gameTime)
        {
            // dt is in milliseconds and feeds alpha directly, so alpha moves one unit per
            // millisecond: a fade from 0 to 255 takes 255 ms, so about six in-and-out swings fit
            // in the 3000 ms window.
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (saving)
            {
                saveTimer += dt;

                // While faded is true the icon is dim and alpha climbs; at 255 the flag flips and
                // alpha falls back to 0, where it flips again.
                if(faded)
                {
                    saveAlpha += dt;

                    if(saveAlpha >= 255)
                    {
                        saveAlpha = 255;
                        faded = false;
                    }
                }
                else
                {
                    saveAlpha -= dt;

                    if (saveAlpha <= 0)
                    {
                        saveAlpha = 0;
                        faded = true;
                    }
                }

                // The clamps above keep saveAlpha within 0..255, the range Convert.ToByte accepts
                // without throwing.
                iconColour.A = Convert.ToByte(saveAlpha);

                // Once 3000 ms have passed, every pulse field is reset, so the next save starts
                // from fully transparent and fading in.
                if (saveTimer > 3000)
                {
                    saving = false;
                    faded = true;
                    saveAlpha = 0;
                    saveTimer = 0;
                }
            }

            base.Update(gameTime);
        }

        public void Draw(GameTime gt, SpriteBatch sb)
        {
            Color detailsColour = Color.White;
            Color textColour = Color.Black;

            // When the player is in the top 160 pixels and left of 215 or right of 1065, near the
            // edges where the two panels sit, panels and text drop to alpha 127 so the player
            // stays visible.
            if(playerPos.Y < 160)
            {
                if(playerPos.X < (215) || playerPos.X > (1065))
                {
                    detailsColour.A = 127;
                    textColour.A = 127;
                }
            }

            sb.Draw(detailsBG, new Vector2(PlayerProfile.instance.safeZone.Left, PlayerProfile.instance.safeZone.Top), detailsColour);
            // The level panel is anchored 190 pixels in from the safe zone's right edge. The text
            // offsets below place the strings inside these two panels.
            sb.Draw(levelsBG, new Vector2(PlayerProfile.instance.safeZone.Right - 190, PlayerProfile.instance.safeZone.Top), detailsColour);

            if (isRescue)
            {
                sb.DrawString(font, "Rescue", new Vector2(PlayerProfile.instance.safeZone.Right - 150, PlayerProfile.instance.safeZone.Top + 12), textColour);
            }
            else
            {
                // Rescue levels show the word Rescue; other levels show the number returned by
                // ConvertLevelIndex for the profile's current level.
                sb.DrawString(font, "Level " + Convert.ToString(BananaSplit.ConvertLevelIndex(PlayerProfile.instance.currentLevel)), new Vector2(PlayerProfile.instance.safeZone.Right - 160, PlayerProfile.instance.safeZone.Top + 12), textColour);
            } 
            sb.DrawString(font, Convert.ToString(PlayerProfile.instance.noOfLives), new Vector2(PlayerProfile.instance.safeZone.Left + 65, PlayerProfile.instance.safeZone.Top + 12), textColour);
            sb.DrawString(font, Convert.ToString(PlayerProfile.instance.noOfBananas), new Vector2(PlayerProfile.instance.safeZone.Left + 130, PlayerProfile.instance.safeZone.Top + 12), textColour);

            if (saving)
            {
                // Centred on a fixed 1280 by 720 screen rather than the safe zone. Integer
                // division drops half pixels: for example, a 65-pixel-wide icon lands at x = 640 -
                // 32 = 608.
                sb.Draw(saveIcon, new Vector2(1280 / 2 - saveIcon.Width / 2, 720 / 2 - saveIcon.Height / 2), iconColour);
            }
        }

        public void IsRescue(bool val)
        {
            isRescue = val;
        }
    }
}
