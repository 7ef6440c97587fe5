/*
 * Loads one playable level from a binary tile-and-entity file plus a shared XML trigger list, runs
 * it each frame and can write its layout back out. The constructor calls LoadLevel, which builds a
 * 40 by 24 collision grid and adds entities through AddEntity and AddTrigger. It then picks the
 * background and level image by index, plus a snow effect for indices 11 to 20. Update advances
 * bullets, entities, pairwise collisions and snow, and stops once EndLevel has been called. Draw
 * layers the scene, and Dispose clears entities and unloads this level's own content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Linq;

namespace BananaSplit
{
    /// <summary>
    /// Holds only the collision flag of one grid cell. Being a struct stored in the array, tiles[x,
    /// y].isCollidable can be assigned in place.
    /// </summary>
    struct Tile
    {
        public bool isCollidable;

        public Tile(bool collision)
        {
            isCollidable = collision;
        }
    }

    public class Level : IDisposable
    {
        //Tile Variables
        private const int tileSizeX = 32;
        /// <summary>
        /// Cells are 32 wide and 30 tall, so the 40 by 24 grid covers exactly 1280 by 720 pixels.
        /// </summary>
        private const int tileSizeY = 30;
        /// <summary>
        /// These tileset dimensions are only reported through GetTilesetSize.
        /// </summary>
        private const int tilesetSizeX = 10;
        private const int tilesetSizeY = 4;
        /// <summary>
        /// Indexed [x, y]: dimension 0 is the width (LevelWidth) and dimension 1 is the height
        /// (LevelHeight).
        /// </summary>
        private Tile[,] tiles;

        String currentPath;

        ContentManager content;
        public ContentManager Content
        {
            get { return content; }
        }

        Texture2D tileSet;
        Texture2D levelImage;
        Texture2D levelBG;

        //Bullets
        public BulletManager bulletManager;

        /// <summary>
        /// Every entity, with binary-file entries in file order and triggers appended after them.
        /// The player is found by scanning for its type, not by a stored index.
        /// </summary>
        List<Entity> entities = new List<Entity>();
        /// <summary>
        /// Set by EndLevel. Once it is true, Update returns false and does nothing.
        /// </summary>
        public bool levelFinished;

        //LevelIndex
        int levelIndex;

        //Effects
        EffectSnow snowEffect;

        public Level(IServiceProvider serviceProvider, string path, int levelIndex)
        {
            // Each level owns a separate ContentManager, so Dispose can unload all of this level's
            // textures in one call.
            content = new ContentManager(serviceProvider, "Content");
            this.levelIndex = levelIndex;

            //Load Level
            LoadLevel(path);

            //Load Level Image
            switch (levelIndex)
            {
                // Indices 10, 21, 32, 43 and 54 share the rescue background. The default branch
                // splits the rest into zones of ten: for example, 5 gives Zone1, 15 gives Zone2
                // and 33 gives Zone3.
                case 10:
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Rescue");
                    break;
                case 21:
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Rescue");
                    break;
                case 32:
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Rescue");
                    break;
                case 43:
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Rescue");
                    break;
                case 54:
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Rescue");
                    break;
                default:
                    // An index above 54 matches no branch, and levelBG stays null.
                    if(levelIndex < 10)
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Zone1");

                    else if(levelIndex > 10 && levelIndex < 21)
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Zone2");

                    else if(levelIndex > 21 && levelIndex < 32)
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Zone3");

                    else if(levelIndex > 32 && levelIndex < 43)
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Zone4");

                    else if(levelIndex > 43 && levelIndex < 54)
                    levelBG = content.Load<Texture2D>("Levels/Images/Backgrounds/Zone5");

                    break;
            }
            // The level picture is looked up by the bare index: for example, index 15 loads
            // Levels/Images/15.
            levelImage = content.Load<Texture2D>("Levels/Images/" + Convert.ToString(levelIndex));

            //Load effects
            if(levelIndex >= 11 && levelIndex <= 20)
            {
                // Only indices 11 to 20 get snow. Other levels leave snowEffect null, which is why
                // Update and Draw test it before use.
                snowEffect = new EffectSnow(content.Load<Texture2D>("Sprites/Particles/Snow"));
                snowEffect.Initialise(1);
            }
        }

        public Vector2 GetTileSize()
        {
            Vector2 tempVec = Vector2.Zero;

            tempVec.X = tileSizeX;
            tempVec.Y = tileSizeY;

            return tempVec;
        }

        public Vector2 GetTilesetSize()
        {
            Vector2 tempVec = Vector2.Zero;

            tempVec.X = tilesetSizeX;
            tempVec.Y = tilesetSizeY;

            return tempVec;
        }

        /// <summary>
        /// Returns the first Player's position, or Vector2.Zero if there is no player or it is
        /// dying. A zero result therefore cannot be told apart from a player standing at the
        /// origin.
        /// </summary>
        public Vector2 GetPlayerPosition()
        {
            foreach(Entity i in entities)
            {
                if(i.EntityType == EntityType.Player)
                {
                    if (!i.Dying)
                        return i.Position;
                    else
                        return Vector2.Zero;
                }
            }

            return Vector2.Zero;
        }

        /// <summary>
        /// x and y are pixels, and integer division maps them to a cell: (100, 65) is cell (3, 2).
        /// The entity is created only if that cell is open, except for indices 8, 9, 21 and 23 (the
        /// ice machine, knife, rotor and flame machine hazards), which may sit in solid cells.
        /// Division truncates toward zero, so x = -5 still maps to cell 0, while x = 1280 gives
        /// cell 40, which counts as solid.
        /// </summary>
        public void AddEntity(int x, int y, int index, int faceDirection, float offset)
        {
            //Convert x and y into tile-based coordinates
            int tileX = x / tileSizeX;
            int tileY = y / tileSizeY;

            if (!GetCollision(tileX, tileY) || index == 8 || index == 9 || index == 21 || index == 23)
            {
                // Index 7, and any value outside 0..23, matches no case, so nothing is added.
                // These are the same codes SaveTiles writes back.
                switch (index)
                {
                    case 0:
                        Player p = new Player(this, new Vector2(x, y), faceDirection);
                        entities.Add(p);
                        break;
                    case 1:
                        ObjectSugarCube s = new ObjectSugarCube(this, new Vector2(x, y));
                        entities.Add(s);
                        break;
                    case 2:
                        EnemySourMilk e = new EnemySourMilk(this, new Vector2(x, y));
                        entities.Add(e);
                        break;
                    case 3:
                        EnemySourMilkSpecial es = new EnemySourMilkSpecial(this, new Vector2(x, y));
                        entities.Add(es);
                        break;
                    case 4:
                        EnemyCrumpet c = new EnemyCrumpet(this, new Vector2(x, y), faceDirection);
                        entities.Add(c);
                        break;
                    case 5:
                        EnemyMuffin m = new EnemyMuffin(this, new Vector2(x, y), faceDirection, offset);
                        entities.Add(m);
                        break;
                    case 6:
                        ObjectExit ex = new ObjectExit(this, new Vector2(x, y));
                        entities.Add(ex);
                        break;
                    case 8:
                        HazardIceMachine im = new HazardIceMachine(this, new Vector2(x, y));
                        entities.Add(im);
                        break;
                    case 9:
                        HazardKnife k = new HazardKnife(this, new Vector2(x, y));
                        entities.Add(k);
                        break;
                    case 10:
                        ObjectBananaPickup b = new ObjectBananaPickup(this, new Vector2(x, y));
                        entities.Add(b);
                        break;
                    case 11:
                        FruityBuddy appleBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Apple);
                        entities.Add(appleBuddy);
                        break;
                    case 12:
                        FruityBuddy grapeBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Grapefruit);
                        entities.Add(grapeBuddy);
                        break;
                    case 13:
                        FruityBuddy kiwiBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Kiwi);
                        entities.Add(kiwiBuddy);
                        break;
                    case 14:
                        FruityBuddy pearBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Pear);
                        entities.Add(pearBuddy);
                        break;
                    case 15:
                        FruityBuddy orangeBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Orange);
                        entities.Add(orangeBuddy);
                        break;
                    case 16:
                        FruityBuddy waterMelonBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Watermelon);
                        entities.Add(waterMelonBuddy);
                        break;
                    case 17:
                        FruityBuddy pineappleBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Pineapple);
                        entities.Add(pineappleBuddy);
                        break;
                    case 18:
                        FruityBuddy strawBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Strawberry);
                        entities.Add(strawBuddy);
                        break;
                    case 19:
                        FruityBuddy lemonBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Lemon);
                        entities.Add(lemonBuddy);
                        break;
                    case 20:
                        FruityBuddy cherryBuddy = new FruityBuddy(this, new Vector2(x, y), FruitType.Cherry);
                        entities.Add(cherryBuddy);
                        break;
                    case 21:
                        HazardRotor r = new HazardRotor(this, new Vector2(x, y));
                        entities.Add(r);
                        break;
                    case 22:
                        EnemySourBouncyMilk sbm = new EnemySourBouncyMilk(this, new Vector2(x, y));
                        entities.Add(sbm);
                        break;
                    case 23:
                        HazardFlameMachine fm = new HazardFlameMachine(this, new Vector2(x, y), offset);
                        entities.Add(fm);
                        break;
                }
            }
        }

        /// <summary>
        /// Triggers carry the level index and their text. SaveTiles skips them because LoadLevel
        /// recreates them from Triggers.xml on every load.
        /// </summary>
        public void AddTrigger(int x, int y, string text)
        {
            ObjectTrigger t = new ObjectTrigger(this, new Vector2(x, y), levelIndex, text);
            entities.Add(t);
        }

        /// <summary>
        /// Drops the last element of the list, the entity added most recently. An empty list is
        /// left unchanged.
        /// </summary>
        public void RemoveEntity()
        {
            int i = entities.Count - 1;

            if(entities.Count != 0)
            {
                entities.Remove(entities.ElementAt(i));
            }
        }

        private void LoadLevel(string path)
        {
            //Create Bullet Manager
            bulletManager = new BulletManager(this);

            //Create tiles
            tiles = new Tile[40, 24];
            //Open file for reading
            currentPath = path;
            // Binary layout: LevelWidth × LevelHeight booleans in row order (y outer, x inner),
            // then an Int32 count, then count records of Int32 type, Single x, Single y, Int32
            // direction and Single offset, 20 bytes each. The grid size is fixed at 40 by 24 here
            // rather than read from the file, so the file must start with exactly 960 tile bytes.
            FileStream fileStream = File.OpenRead(path);
            BinaryReader fileReader = new BinaryReader(fileStream);

            // A plain white texture, tinted per cell in DrawTiles to show the collision overlay.
            tileSet = Content.Load<Texture2D>("EditorItems/WhitePixel");

            for (int y = 0; y < LevelHeight; ++y)
            {
                for (int x = 0; x < LevelWidth; ++x)
                {
                    // BinaryReader stores each bool in one byte. A file that ends early makes
                    // ReadBoolean throw EndOfStreamException.
                    bool isCollidable = fileReader.ReadBoolean();
                    tiles[x, y] = new Tile(isCollidable);
                }
            }

            int count = fileReader.ReadInt32();

            for(int i = 0; i < count; ++i)
            {
                int type = fileReader.ReadInt32();
                float tempX = fileReader.ReadSingle();
                float tempY = fileReader.ReadSingle();
                int faceDirection = fileReader.ReadInt32();
                float offset = fileReader.ReadSingle();

                // Positions are truncated to whole pixels. Records that AddEntity rejects, such as
                // a sugar cube placed in a solid cell, are dropped without error.
                AddEntity((int)tempX, (int)tempY, type, faceDirection, offset);
            }

            fileReader.Close();
            fileStream.Close();

            //Load Triggers
            XmlReader reader;
            XmlReaderSettings settings = new XmlReaderSettings();

            settings.ConformanceLevel = ConformanceLevel.Fragment;
            // Skipping whitespace and comments keeps root.ChildNodes to the element nodes that the
            // foreach below casts to XmlElement.
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;

            // One trigger file serves all levels and is read from the title's install location.
            // Only entries whose level attribute equals this level's index are used.
            String triggersPath = Path.Combine(StorageContainer.TitleLocation, "Content/Levels/Triggers.xml");

            reader = XmlReader.Create(triggersPath, settings);

            //Create a dom
            XmlDocument dom = new XmlDocument();
            dom.Load(reader);

            //get the root element
            XmlElement root = dom.DocumentElement;

            //Cycle though triggers
            foreach(XmlElement d in root.ChildNodes)
            {
                // A matching entry may hold a pos element with x and y attributes and a text
                // element. If either is missing, its default stays. If a text element has several
                // text nodes, the last one wins.
                if(Convert.ToInt32(d.GetAttribute("level")) == levelIndex)
                {
                    String text = "";
                    int x = 0;
                    int y = 0;

                    foreach(XmlElement e in d)
                    {
                        if(e.Name == "pos")
                        {
                            x = Convert.ToInt32(e.GetAttribute("x"));
                            y = Convert.ToInt32(e.GetAttribute("y"));
                        }
                        else if(e.Name == "text")
                        {
                            foreach(XmlNode f in e.ChildNodes)
                            {
                                if(f.NodeType == XmlNodeType.Text)
                                {
                                    text = f.Value;
                                }
                            }
                        }
                    }
                    // One trigger is added per matching entry, after all binary entities, so
                    // triggers always follow the player in the list.
                    AddTrigger(x, y, text);
                }
            }
            reader.Close();
        }

        public void SaveTiles(String path)
        {
            //Open file for saving
            FileStream fileStream = File.Create(path);
            BinaryWriter fileWriter = new BinaryWriter(fileStream);

            //Save level tiles
            for (int y = 0; y < LevelHeight; ++y)
            {
                for (int x = 0; x < LevelWidth; ++x)
                {
                    bool col = tiles[x, y].isCollidable;
                    fileWriter.Write(col);
                }
            }

            // The first pass counts every entity except triggers, since those are not written. It
            // also remembers the index of the last Player in the list, because the player record
            // is written separately at the end.
            int i = 0;
            int playerCounter = -1;

            //Calculate amount of entities
            for(int e = 0; e < entities.Count; ++e)
            {
                if(entities[e].EntityType == EntityType.Object)
                {
                    Object temp = (Object)entities[e];

                    if(temp.GetObjectType() != ObjectType.Trigger)
                    i++;
                }
                else if(entities[e].EntityType == EntityType.Player)
                {
                    playerCounter = e;
                    i++;
                }
                else
                {
                    i++;
                }
            }
            // Records are then written grouped by kind: hazards, objects, enemies, buddies, and
            // finally the player, whatever order the file was loaded in.
            fileWriter.Write(i);

            //Save Hazards
            for (int e = 0; e < entities.Count; ++e)
            {
                // Type codes mirror the AddEntity cases, so a saved file reloads the same kinds.
                // Hazards store -1 in the direction slot instead of a stored direction.
                if (entities[e].EntityType == EntityType.Hazard)
                {
                    Hazard temp = (Hazard)entities[e];

                    if (temp.GetHazardType() == HazardType.IceMachine)
                    {
                        fileWriter.Write(8);
                    }
                    else if (temp.GetHazardType() == HazardType.FlameMachine)
                    {
                        fileWriter.Write(23);
                    }
                    else if (temp.GetHazardType() == HazardType.Knife)
                    {
                        fileWriter.Write(9);
                    }
                    else if (temp.GetHazardType() == HazardType.Rotor)
                    {
                        fileWriter.Write(21);
                    }

                    fileWriter.Write(temp.Position.X);
                    fileWriter.Write(temp.Position.Y);
                    fileWriter.Write(-1);
                    fileWriter.Write(temp.offset);
                }
            }

            //Save Objects
            for (int e = 0; e < entities.Count; ++e)
            {
                if (entities[e].EntityType == EntityType.Object)
                {

                    Object temp = (Object)entities[e];


                    if (temp.GetObjectType() != ObjectType.Trigger)
                    {
                        // Object codes: sugar cube 1, exit 6, banana 10. Each is followed by the
                        // object's own Direction and offset.
                        if (temp.GetObjectType() == ObjectType.SugarCube)
                        {
                            fileWriter.Write(1);
                        }
                        else if (temp.GetObjectType() == ObjectType.Exit)
                        {
                            fileWriter.Write(6);
                        }
                        else if (temp.GetObjectType() == ObjectType.Banana)
                        {
                            fileWriter.Write(10);
                        }

                        fileWriter.Write(temp.Position.X);
                        fileWriter.Write(temp.Position.Y);
                        fileWriter.Write(temp.Direction);
                        fileWriter.Write(temp.offset);
                    }
                }
            }

            //Save Enemies
            for (int e = 0; e < entities.Count; ++e)
            {
                if (entities[e].EntityType == EntityType.Enemy)
                {
                    // Enemy codes: sour milk 2, special 3, crumpet 4, muffin 5, bouncy 22. Enemies
                    // keep their Direction, which AddEntity passes to the crumpet and muffin
                    // constructors.
                    Enemy temp = (Enemy)entities[e];

                    if (temp.EnemyType == EnemyType.Crumpet)
                    {
                        fileWriter.Write(4);
                    }
                    else if (temp.EnemyType == EnemyType.SourMilk)
                    {
                        fileWriter.Write(2);
                    }
                    else if (temp.EnemyType == EnemyType.SourMilkBouncy)
                    {
                        fileWriter.Write(22);
                    }
                    else if (temp.EnemyType == EnemyType.SourMilkSpecial)
                    {
                        fileWriter.Write(3);
                    }
                    else if (temp.EnemyType == EnemyType.Muffin)
                    {
                        fileWriter.Write(5);
                    }

                    fileWriter.Write(temp.Position.X);
                    fileWriter.Write(temp.Position.Y);
                    fileWriter.Write(temp.Direction);
                    fileWriter.Write(temp.offset);
                }
            }

            //Save Buddies
            for (int e = 0; e < entities.Count; ++e)
            {
                if (entities[e].EntityType == EntityType.Buddy)
                {
                    FruityBuddy temp = (FruityBuddy)entities[e];

                    if (temp.fruitType == FruitType.Apple)
                    {
                        fileWriter.Write(11);
                    }
                    else if (temp.fruitType == FruitType.Cherry)
                    {
                        fileWriter.Write(20);
                    }
                    else if (temp.fruitType == FruitType.Grapefruit)
                    {
                        fileWriter.Write(12);
                    }
                    else if (temp.fruitType == FruitType.Kiwi)
                    {
                        fileWriter.Write(13);
                    }
                    else if (temp.fruitType == FruitType.Lemon)
                    {
                        fileWriter.Write(19);
                    }
                    else if (temp.fruitType == FruitType.Orange)
                    {
                        fileWriter.Write(15);
                    }
                    else if (temp.fruitType == FruitType.Pear)
                    {
                        fileWriter.Write(14);
                    }
                    else if (temp.fruitType == FruitType.Pineapple)
                    {
                        fileWriter.Write(17);
                    }
                    else if (temp.fruitType == FruitType.Strawberry)
                    {
                        fileWriter.Write(18);
                    }
                    else if (temp.fruitType == FruitType.Watermelon)
                    {
                        fileWriter.Write(16);
                    }

                    // Buddies, like hazards, write -1 for direction. The fruit kind is carried
                    // entirely by the code from 11 to 20.
                    fileWriter.Write(temp.Position.X);
                    fileWriter.Write(temp.Position.Y);
                    fileWriter.Write(-1);
                    fileWriter.Write(temp.offset);
                }
            }

            //Save Player
            if (playerCounter != -1)
            {
                // The player goes last, as code 0 with its faceDirection. The count written above
                // already includes it.
                Player p = (Player)entities[playerCounter];

                fileWriter.Write(0);
                fileWriter.Write(p.Position.X);
                fileWriter.Write(p.Position.Y);
                fileWriter.Write(p.faceDirection);
                fileWriter.Write(p.offset);
            }

            fileWriter.Close();
            fileStream.Close();
        }

        /// <summary>
        /// x must be in 0..39 and y in 0..23. Unlike GetCollision, there is no bounds test here, so
        /// an out-of-grid cell throws IndexOutOfRangeException.
        /// </summary>
        public void SetTileCollision(int x, int y, bool col)
        {
            tiles[x, y].isCollidable = col;
        }

        /// <summary>
        /// Cells outside the grid count as solid, so off-map positions behave like walls. For
        /// example, GetCollision(-1, 5) and GetCollision(40, 0) both return true.
        /// </summary>
        public bool GetCollision(int x, int y)
        {
            if(x < 0 || y < 0 || x >= LevelWidth || y >= LevelHeight)
            {
                return true;
            }
            return tiles[x, y].isCollidable;
        }

        /// <summary>
        /// Pixel rectangle for cell (x, y), trimmed to 22 wide on the right: cell (2, 3) gives (64,
        /// 90, 22, 30).
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * tileSizeX, y * tileSizeY, tileSizeX - 10, tileSizeY);
        }

        public void EndLevel()
        {
            levelFinished = true;
        }

        public Vector2 GetPlayerPos()
        {
            // Found by type, since the triggers are added after the player; unlike
            // GetPlayerPosition it still gives the position while the player dies.
            foreach (Entity i in entities)
            {
                if (i.EntityType == EntityType.Player)
                    return i.Position;
            }

            return Vector2.Zero;
        }

        /// <summary>
        /// A false result means the level has finished and nothing was updated this frame.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            if(levelFinished)
            {
                return false;             
            }

            //Updating
            bulletManager.Update(gameTime);

            // Enemies and the player run UpdateDying instead of Update while dying; every other
            // entity, triggers included, always gets Update. Nothing may add to or remove from
            // entities during this loop, because changing a List inside foreach throws
            // InvalidOperationException.
            foreach (Entity i in entities)
            {
                if (i.EntityType == EntityType.Enemy)
                {
                    Enemy e = (Enemy)i;

                    if(!e.Dying)
                    {
                        e.Update(gameTime);
                    }
                    else
                    {
                        e.UpdateDying(gameTime);
                    }
                }
                else if (i.EntityType == EntityType.Player)
                {
                    Player p = (Player)i;

                    if(!p.Dying)
                    {
                        p.Update(gameTime);
                    }
                    else
                    {
                        p.UpdateDying(gameTime);
                    }
                }
                else
                {
                    i.Update(gameTime);
                }
            }

            //Collisions
            for (int e = 0; e < entities.Count; e++)
            {
                // Every ordered pair of distinct, non-dying entities is tested, so both A-with-B
                // and B-with-A occur. Ten entities give up to 90 HandleEntityCollisions calls.
                // Bullet collisions are then tested against entity e whether or not it is dying.
                for (int newE = 0; newE < entities.Count; newE++)
                {
                    if(e != newE)
                    {
                        if(!entities[newE].Dying && !entities[e].Dying)
                            entities[e].HandleEntityCollisions(entities[newE], gameTime);
                    }
                }

                //Bullet collisions on entities
                bulletManager.DoCollisions(entities[e], gameTime);
            }

            //Effects
            if(snowEffect != null)
                snowEffect.Update(gameTime, Vector2.Zero);

            return true;
        }

        /// <summary>
        /// Empties the list from the back, with the same result as entities.Clear().
        /// </summary>
        private void RemoveEntities()
        {
            for(int i = entities.Count - 1; i >= 0; i--)
            {
                entities.RemoveAt(i);
            }
        }

        /// <summary>
        /// Draw order sets the layering. Entities are drawn before the level image, so the image
        /// covers them wherever it is opaque. The collision overlay, bullets and snow then go on
        /// top.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, bool drawCollision)
        {
            //Draw level background
            spriteBatch.Draw(levelBG, Vector2.Zero, Color.White);

            //Draw Entities
            DrawEntities(gameTime, spriteBatch);

            //Draw Level Image
            DrawTiles(spriteBatch, drawCollision);

            //Draw Bullets
            bulletManager.Draw(gameTime, spriteBatch);

            //Draw Effects
            if(snowEffect != null)
                snowEffect.Render(gameTime, spriteBatch);
        }

        private void DrawEntities(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Entity i in entities)
            {
                // Entities that are no longer alive stay in the list but are not drawn.
                if (i.IsAlive)
                {
                    i.Draw(gameTime, spriteBatch);
                }
            }
        }

        private void DrawTiles(SpriteBatch spriteBatch, bool drawCollision)
        {
            spriteBatch.Draw(levelImage, new Vector2(0,0), Color.White);

            if(drawCollision)
            {
                for (int y = 0; y < LevelHeight; ++y)
                {
                    for (int x = 0; x < LevelWidth; ++x)
                    {
                        // tileX and tileY stay 0, so every cell samples the same source rectangle
                        // and only the tint differs.
                        int tileX = 0;
                        int tileY = 0;

                        //Vector2 position
                        Vector2 position = new Vector2(x * tileSizeX, y * tileSizeY);

                        //Collision rectangle
                        Rectangle source = new Rectangle(tileX, tileY, tileSizeX, tileSizeY);

                        // Solid cells are tinted green and open cells red, both at low alpha, so
                        // the level image shows through.
                        if (tiles[x, y].isCollidable)
                        {
                            spriteBatch.Draw(tileSet, position, source, new Color(0, 255, 0, 0.25f));
                        }
                        else
                        {
                            spriteBatch.Draw(tileSet, position, source, new Color(255, 0, 0, 0.25f));
                        }
                    }
                }
            }
        }

        public int LevelWidth
        {
            get { return tiles.GetLength(0); }
        }

        public int LevelHeight
        {
            get { return tiles.GetLength(1); }
        }

        #region IDisposable Members

        /// <summary>
        /// Clears entities first, then unloads every texture this level's ContentManager loaded.
        /// The background, level image, overlay and snow textures must not be drawn afterwards.
        /// </summary>
        public void Dispose()
        {
            RemoveEntities();
            Content.Unload();
        }

        #endregion
    }
}
