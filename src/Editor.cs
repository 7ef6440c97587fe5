/*
 * Runs an in-game level editor as a game component. Each Update turns the mouse position into
 * level tiles and palette cells and reads the key toggles. It then either picks an entity from the
 * palette, places or removes entities, paints tile collision, switches level or saves. Draw shows
 * either the level with a translucent cursor block and mode text, or the entity palette with its
 * own cursor. LoadNextLevel and LoadPrevLevel replace the Level object and step levelIndex, and
 * placing, saving and triggers all act on whichever level and index are current. Trigger entities
 * go through the Guide keyboard, whose callback adds them to both the level and the TriggerStore.
 */
using System;
using System.IO;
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
    class Editor : GameComponent
    {
        /// <summary>
        /// drawEntPalette is set again from the Tab key every frame, so the palette shows only
        /// while Tab is held. drawCol switches between entity editing and collision painting.
        /// </summary>
        bool drawEntPalette, drawCol;
        /// <summary>
        /// Starts one below the first level, so the LoadNextLevel call in Initialize lands on level
        /// 0. It always names the level in memory and the numbered file that S saves to.
        /// </summary>
        int levelIndex = -1;
        /// <summary>
        /// Palette index of the entity to place; set to -1 after a click outside the palette image.
        /// </summary>
        int currentEntityTileIndex = -1;
        /// <summary>
        /// Either -1 or 1: reset to -1 on each palette pick and flipped by R while placing.
        /// </summary>
        int entityFaceDirection = -1;
        InputState inputHandler;
        GameServiceContainer services;
        SpriteFont font;
        ContentManager content;
        Level level;
        /// <summary>
        /// Screen rectangle of the highlight block, recomputed every Update from the mode, the
        /// mouse and the tile size.
        /// </summary>
        Rectangle cursorRect = new Rectangle();
        Texture2D rect;
        Texture2D entityTiles;
        bool placingEnts;
        bool inEntTileset;
        bool snapToGrid;
        /// <summary>
        /// Extra value passed to AddEntity only for entity indices 5 and 23. The arrow keys step it
        /// by 0.1, and it goes back to 0 after such an entity is placed.
        /// </summary>
        float currentOffset;
        /// <summary>
        /// Mouse position in level tiles, used by the cursor, by snapped placement and by collision
        /// painting.
        /// </summary>
        int tileX, tileY;
        /// <summary>
        /// Mouse position in palette cells, which are 64 pixels wide and 60 tall.
        /// </summary>
        int entTileX, entTileY;
        /// <summary>
        /// Mouse position saved when a trigger is clicked. TextCallback reads it after the keyboard
        /// dialog closes.
        /// </summary>
        int storedMouseX, storedMouseY;
        BananaSplit parent; //for triggers
        /// <summary>
        /// Loaded from the triggers file when the editor is built and written back in full on each
        /// save.
        /// </summary>
        TriggerStore triggerStore;

        bool showGrid;
        Texture2D gridTex;


        public ContentManager Content
        {
            get { return content; }
        }

        /// <summary>
        /// Builds a private ContentManager over the given services, rooted at Content, and loads
        /// the trigger store at once. The triggers file must therefore exist before the editor is
        /// made.
        /// </summary>
        public Editor(Game game, GameServiceContainer serv)
            : base(game)
        {
            // The cast requires the running game to be a BananaSplit.
            parent = (BananaSplit)game;
            this.inputHandler = InputState.instance;
            this.services = serv;
            content = new ContentManager(serv, "Content");
            triggerStore = new TriggerStore();
        }

        public override void Initialize()
        {
            // Loads level 0 first, because Update divides by the level's tile size and needs a
            // loaded level from its first call.
            LoadNextLevel();
            rect = content.Load<Texture2D>(@"EditorItems/WhitePixel");
            font = Content.Load<SpriteFont>(@"Fonts/EditorFont");

            entityTiles = content.Load<Texture2D>(@"Tiles/Entity_Tileset");

            gridTex = Content.Load<Texture2D>(@"EditorItems/Grid");

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            //Convert mouse location back into tile
            tileX = inputHandler.GetMouseX() / (int)level.GetTileSize().X;
            // Integer division gives the tile: with 64-pixel tiles, mouse X 200 gives tileX 3, and
            // Y works the same way.
            tileY = inputHandler.GetMouseY() / (int)level.GetTileSize().Y;

            //Convert ent mouse location back into tile for tileset
            entTileX = inputHandler.GetMouseX() / 64;
            // With 64 by 60 palette cells, mouse (150, 70) gives cell (2, 1).
            entTileY = inputHandler.GetMouseY() / 60;

            //Show ent tileset
            if (inputHandler.IsKeyDown(Keys.Tab))
            {
                // Holding Tab also turns on entity placing. Placing stays on after Tab is
                // released, until LeftShift is pressed.
                placingEnts = true;
                drawEntPalette = true;
                inEntTileset = true;
            }
            else
            {
                inEntTileset = false;
                drawEntPalette = false;
            }

            if (inputHandler.IsKeyPress(Keys.LeftShift))
            {
                this.placingEnts = false;
            }

            //Toggle Snap to Grid
            if (inputHandler.IsKeyPress(Keys.LeftAlt))
            {
                this.snapToGrid = !this.snapToGrid;
            }

            //Show grid overlay
            if (inputHandler.IsKeyPress(Keys.G))
            {
                this.showGrid = !this.showGrid;
            }



            // The cursor takes one of four layouts. It is a tile-sized block when not placing
            // entities, and a 64 by 60 cell while the palette shows. Otherwise it is a 64-pixel
            // square on the mouse, or, with snapping, a 64-pixel square at the top-left of the
            // tile under the mouse.
            if (!this.placingEnts)
            {
                this.cursorRect.X = this.tileX * (int)this.level.GetTileSize().X;
                this.cursorRect.Width = (int)this.level.GetTileSize().X;

                this.cursorRect.Y = this.tileY * (int)this.level.GetTileSize().Y;
                this.cursorRect.Height = (int)this.level.GetTileSize().Y;
            }
            else if (this.inEntTileset) //In the tileset so can't place things
            {
                this.cursorRect.X = this.entTileX * 64;
                this.cursorRect.Width = 64;

                this.cursorRect.Y = this.entTileY * 60;
                this.cursorRect.Height = 60;
            }
            else if (this.snapToGrid == false)
            {
                // Mouse (300, 400) gives X 268 and Y 336, which puts the block's bottom centre on
                // the mouse point.
                this.cursorRect.X = inputHandler.GetMouseX() - (64 / 2);
                this.cursorRect.Width = 64;

                this.cursorRect.Y = inputHandler.GetMouseY() - 64;
                this.cursorRect.Height = 64;
            }
            else if (this.snapToGrid == true)
            {
                // Width and height stay 64 here even when the level's tiles are another size.
                this.cursorRect.X = this.tileX * (int)this.level.GetTileSize().X;
                this.cursorRect.Width = 64;

                this.cursorRect.Y = this.tileY * (int)this.level.GetTileSize().Y;
                this.cursorRect.Height = 64;
            }

            // While the palette shows, clicks only choose an entity. Level switching, saving and
            // all editing are skipped.
            if (this.drawEntPalette == true)
            {
                //Move around tileset
                if (inputHandler.IsMouseButtonPress(MouseButtons.LeftButton))
                {
                    //Clicked on tileset
                    if (inputHandler.GetMouseX() < this.entityTiles.Width && inputHandler.GetMouseY() < this.entityTiles.Height)
                    {
                        //Handle rows of tileset
                        if (entTileY == 1)
                        {
                            // Each palette row holds 11 entries, so cell (2, 1) gives index 13. A
                            // click in any lower row leaves the selection as it was, but the
                            // direction below is still reset.
                            this.currentEntityTileIndex = this.entTileX + 11;
                        }
                        else if (this.entTileY == 2)
                        {
                            this.currentEntityTileIndex = this.entTileX + 22;
                        }
                        else if (this.entTileY == 0)
                        {
                            this.currentEntityTileIndex = this.entTileX;
                        }

                        this.entityFaceDirection = -1; //default
                    }
                    else //Clicked outside tileset
                    {
                        // A click beyond the palette image's width or height clears the selection.
                        this.currentEntityTileIndex = -1;
                    }
                }
            }
            else if (this.drawEntPalette == false)
            {
                //Load next level
                if (inputHandler.IsKeyPress(Keys.P))
                {
                    this.LoadNextLevel();
                }

                //Load prev level
                if (inputHandler.IsKeyPress(Keys.O))
                {
                    this.LoadPrevLevel();
                }

                //Save pressed
                if (inputHandler.IsKeyPress(Keys.S))
                {
                    // Saves to the numbered file for the current index. This holds even when the
                    // level was loaded from the blank fallback, in which case the save creates
                    // that numbered file.
                    string levelPath = string.Format("Levels/{0}.lvl", this.levelIndex);
                    levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
                    this.level.SaveTiles(levelPath);
                    // Writes the whole trigger list, covering every level and not only the current
                    // one.
                    triggerStore.SaveTriggers();
                }

                //Offset
                if (inputHandler.IsKeyPress(Keys.Right))
                {
                    // Each press moves the offset by 0.1. Placing an entity of index 5 or 23 uses
                    // the offset and sets it back to 0.
                    this.currentOffset += 0.1f;
                }
                else if (inputHandler.IsKeyPress(Keys.Left))
                {
                    this.currentOffset -= 0.1f;
                }

                //Toggle collision drawing
                if (inputHandler.IsKeyPress(Keys.LeftControl))
                {
                    // LeftControl switches between entity mode and collision mode. The mode text
                    // drawn in Draw follows this flag.
                    if (this.drawCol == false)
                    {
                        this.drawCol = true;
                    }
                    else
                    {
                        this.drawCol = false;
                    }
                }

                //Toggle placing entities
                if (this.drawCol == false)
                {
                    //Toggle entity direction
                    if (inputHandler.IsKeyPress(Keys.R))
                    {
                        // R flips direction only while placing with the palette hidden. A frame in
                        // which R is pressed skips the mouse handling below.
                        if (placingEnts && !this.drawEntPalette)
                        {
                            if (this.entityFaceDirection == -1)
                            {
                                this.entityFaceDirection = 1;
                            }
                            else
                            {
                                this.entityFaceDirection = -1;
                            }
                        }
                    }
                    else
                    {
                        //Left button release                        
                        if (inputHandler.IsMouseButtonRelease(MouseButtons.LeftButton))
                        {
                            if (placingEnts && !this.drawEntPalette)
                            {
                                // Entity 7 is a trigger: the click stores the mouse position and
                                // asks for the text; TextCallback then places the trigger there.
                                if (this.currentEntityTileIndex == 7)
                                {
                                    this.storedMouseX = inputHandler.GetMouseX();
                                    this.storedMouseY = inputHandler.GetMouseY();
                                    // The dialog runs asynchronously, and TextCallback may run
                                    // frames later. That is why the click position was stored
                                    // instead of being read when the text arrives.
                                    Guide.BeginShowKeyboardInput(inputHandler.playerIndex, "Trigger", "The text this trigger shows", "", TextCallback, null);
                                }
                                else if (this.snapToGrid == false)
                                {
                                    // Without snapping, the raw mouse point is the placement
                                    // point. Only indices 5 and 23 take the offset, which is then
                                    // used up.
                                    if (this.currentEntityTileIndex == 5 || this.currentEntityTileIndex == 23)
                                    {
                                        level.AddEntity(inputHandler.GetMouseX(), inputHandler.GetMouseY(), this.currentEntityTileIndex, entityFaceDirection, this.currentOffset);
                                        this.currentOffset = 0;
                                    }
                                    else
                                    {
                                        level.AddEntity(inputHandler.GetMouseX(), inputHandler.GetMouseY(), this.currentEntityTileIndex, entityFaceDirection, 0f);
                                    }
                                }
                                else
                                {
                                    // With snapping, the point comes from the cursor block. The
                                    // default adds (32, 64), the bottom centre of the 64-pixel
                                    // block: with 64-pixel tiles, tile (3, 2) places at (224,
                                    // 192). Indices 5, 8, 9, 10, 21 and 23 have their own cases.
                                    switch (this.currentEntityTileIndex)
                                    {
                                        case 5:
                                            level.AddEntity(cursorRect.X + 32, cursorRect.Y + 64, this.currentEntityTileIndex, entityFaceDirection, this.currentOffset);
                                            this.currentOffset = 0;
                                            break;
                                        case 8:
                                            this.level.AddEntity(this.cursorRect.X + 48, this.cursorRect.Y + 210, this.currentEntityTileIndex, this.entityFaceDirection, 0f);
                                            break;
                                        case 9:
                                            this.level.AddEntity(this.cursorRect.X + 16, this.cursorRect.Y + 90, this.currentEntityTileIndex, this.entityFaceDirection, 0f);
                                            break;
                                        case 10:
                                            this.level.AddEntity(this.cursorRect.X + 12, this.cursorRect.Y + 30, this.currentEntityTileIndex, this.entityFaceDirection, 0f);
                                            break;
                                        case 21:
                                            this.level.AddEntity(this.cursorRect.X + 48, this.cursorRect.Y + 30, this.currentEntityTileIndex, this.entityFaceDirection, 0f);
                                            break;
                                        case 23:
                                            this.level.AddEntity(cursorRect.X + 32, cursorRect.Y + 60, this.currentEntityTileIndex, entityFaceDirection, this.currentOffset);
                                            this.currentOffset = 0;
                                            break;
                                        default:
                                            this.level.AddEntity(this.cursorRect.X + 32, this.cursorRect.Y + 64, this.currentEntityTileIndex, this.entityFaceDirection, 0f);
                                            break;
                                    }
                                }
                            }

                        }
                        else if (inputHandler.IsMouseButtonRelease(MouseButtons.RightButton) && placingEnts && !this.drawEntPalette)
                        {
                            // Right release removes an entity through Level.RemoveEntity, and no
                            // position is passed to it.
                            level.RemoveEntity();
                        }
                    }

                }
                else //collision stuffs
                {
                    // Collision painting reads held buttons, not releases, so dragging marks every
                    // tile passed over. Left sets collision and right clears it.
                    if (inputHandler.IsMouseButtonDown(MouseButtons.LeftButton))
                    {
                        // Only points strictly inside 0..1280 by 0..720 are painted.
                        if (inputHandler.GetMouseX() > 0 && inputHandler.GetMouseX() < 1280 && inputHandler.GetMouseY() > 0 && inputHandler.GetMouseY() < 720)
                        {
                            level.SetTileCollision(tileX, tileY, true);
                        }
                    }
                    else if (inputHandler.IsMouseButtonDown(MouseButtons.RightButton) && inputHandler.GetMouseX() > 0 && inputHandler.GetMouseX() < 1280 && inputHandler.GetMouseY() > 0 && inputHandler.GetMouseY() < 720)
                    {
                        level.SetTileCollision(tileX, tileY, false);
                    }
                }

            }
            base.Update(gameTime);
        }

        //text callback
        void TextCallback(IAsyncResult result)
        {
            // An empty or cancelled (null) result is ignored. The trigger goes into both the live
            // level and the store, so it shows at once and is saved on S.
            string returnValue = Guide.EndShowKeyboardInput(result);

            if (!string.IsNullOrEmpty(returnValue))
            {
                // Both calls read level and levelIndex when the callback runs, not when the click
                // happened.
                level.AddTrigger(storedMouseX, storedMouseY, returnValue);
                triggerStore.AddTrigger(storedMouseX, storedMouseY, returnValue, levelIndex);
            }
        }

        /// <summary>
        /// Advances levelIndex and keeps the step only if the level's compiled image exists under
        /// Content/Levels/Images. Otherwise it undoes the step, returns false and keeps the current
        /// level. If the image exists but the .lvl file does not, blank.lvl is loaded under the new
        /// index.
        /// </summary>
        bool LoadNextLevel()
        {
            // The += inside the format call changes the field first, so from -1 this builds
            // Levels/0.lvl.
            string levelPath = string.Format("Levels/{0}.lvl", this.levelIndex += 1);
            levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);

            string imagePath = string.Format("Levels/Images/{0}.xnb", this.levelIndex);
            imagePath = Path.Combine(StorageContainer.TitleLocation, "Content/" + imagePath);

            if (!File.Exists(imagePath))
            {
                // Reset back to all levels complete
                this.levelIndex -= 1;
                return false;
            }

            if (!File.Exists(levelPath))
            {
                // Fall back to a blank level
                levelPath = "Levels/blank.lvl";
                levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
            }

            // Unloads the content for the current level before loading the next one.
            if (level != null)
                level.Dispose();

            // Load the level.
            level = new Level(this.services, levelPath, this.levelIndex);

            // The old level is disposed before the new one is built, so only one level's content
            // is held at a time.
            return true;
        }

        /// <summary>
        /// Steps levelIndex down with the same checks as LoadNextLevel. From level 0 it tries index
        /// -1, and without an image for -1 it stays at 0 and returns false.
        /// </summary>
        bool LoadPrevLevel()
        {
            string levelPath = string.Format("Levels/{0}.lvl", this.levelIndex -= 1);
            levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);

            string imagePath = string.Format("Levels/Images/{0}.xnb", this.levelIndex);
            imagePath = Path.Combine(StorageContainer.TitleLocation, "Content/" + imagePath);

            if (!File.Exists(imagePath))
            {
                // Reset back to all levels complete
                this.levelIndex += 1;
                return false;
            }

            if (!File.Exists(levelPath))
            {
                // Fall back to a blank level
                levelPath = "Levels/blank.lvl";
                levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
            }

            // Unloads the content for the current level before loading the next one.
            if (level != null)
                level.Dispose();

            // Load the level.
            level = new Level(this.services, levelPath, this.levelIndex);

            return true;
        }

        /// <summary>
        /// Called by the owner and not by the component system. The SpriteBatch it receives must
        /// already be begun, because this method calls neither Begin nor End.
        /// </summary>
        public void Draw(GameTime gt, SpriteBatch sb)
        {
            //Show Entity Tileset
            if (this.drawEntPalette == false)
            {
                if (level != null)
                {
                    // Passes drawCol on to the level's own Draw.
                    level.Draw(gt, sb, drawCol);
                    if (this.showGrid)
                    {
                        // The grid image is drawn at the origin, on top of the level.
                        sb.Draw(gridTex, Vector2.Zero, Color.White);
                    }

                    //Place tile location text
                    if (this.drawCol == false)
                    {
                        sb.DrawString(font, "Entity Edit Mode", new Vector2(1100, 10), Color.White);
                    }
                    else
                    {
                        sb.DrawString(font, "Collision Edit Mode", new Vector2(1100, 10), Color.White);
                    }

                    // The placing status, direction, snap state and offset show only while placing
                    // entities.
                    if (placingEnts == true)
                    {
                        sb.DrawString(font, "Placing Entities", new Vector2(1100, 40), Color.White);
                        sb.DrawString(font, "Direction: " + this.entityFaceDirection, new Vector2(1100, 60), Color.White);

                        if (snapToGrid == true)
                        {
                            sb.DrawString(font, "Snap To Grid: ON", new Vector2(1100, 80), Color.White);
                        }
                        else
                        {
                            sb.DrawString(font, "Snap To Grid: OFF", new Vector2(1100, 80), Color.White);
                        }

                        sb.DrawString(font, "Offset: " + this.currentOffset, new Vector2(1100, 100), Color.White);
                    }
                }

                //Place color block
                sb.Draw(this.rect, cursorRect, new Color(255, 255, 255, 128));
            }
            else if (drawEntPalette == true)
            {
                sb.DrawString(this.font, "Entity Picker", new Vector2(1100, 10), Color.White);
                // The palette is drawn at the origin, which matches the hit test in Update that
                // compares the mouse to the image's width and height.
                sb.Draw(this.entityTiles, Vector2.Zero, Color.White);
                sb.Draw(rect, cursorRect, new Color(255, 128, 128, 128));

            }
            // The level index is drawn in both modes.
            sb.DrawString(this.font, "Current Level (P/O): " + this.levelIndex, new Vector2(1070, 690), Color.White);
        }

    } //End class
}
