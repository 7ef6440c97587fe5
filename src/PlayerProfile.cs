using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    /// <summary>
    /// Singleton profile holding lives, bananas, level progress and settings, and driving storage
    /// and sign-in prompts through the Guide.
    /// </summary>
    class PlayerProfile : GameComponent
    {
        /// <summary>
        /// Set in the constructor; only one PlayerProfile may exist or the last one built wins.
        /// </summary>
        public static PlayerProfile instance;

        private GameServiceContainer services;
        public SignedInGamer gamer;

        public int maxLevelReached;
        public int currentLevel;
        public int noOfBananas = 0;
        public int oldBananas = 0;
        /// <summary>
        /// Lives start at 4; reaching -1 ends the game (see LoseLife).
        /// </summary>
        public int noOfLives = 4;
        public int oldLives = 4;
        public bool needReset;
        public bool isGameOver;
        public bool isInTrialMode;
        public bool resetStats = true;

        public Rectangle safeZone;

        public int oldMaxLevel;
        /// <summary>
        /// Only levels up to lastSavePoint can be picked in the menu; it moves forward only on a
        /// level save.
        /// </summary>
        public int lastSavePoint;

        public string gamerTag;

        public float screenScale = 1.0f;
        public float effectsVol = 0.5f;
        public float musicVol = 0.8f;

        public bool deviceSelected = false;

        private bool pc = false;
        private bool doSave = true;
        public StorageDevice storageDevice;
        IAsyncResult storageResult;
        /// <summary>
        /// Marks that a sign-in should be shown once the Guide is no longer visible; Update acts on
        /// it.
        /// </summary>
        bool prompt = false;
        public bool profileLoaded;

        public PlayerProfile( Game game, GameServiceContainer serv ) : base( game )
        {
            instance = this;
            services = serv;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Sets up the gamer class for the game.
        /// </summary>
        public void SetupGamer()
        {
            //Set the gamer to the current player.
            gamer = Gamer.SignedInGamers[InputState.instance.playerIndex];

            //If the gamer class is empty.
            if (gamer == null)
            {
                //Prompt the user to sign in.
                if (!Guide.IsVisible)
                {
                    // The Guide allows one dialog at a time, so the prompt is shown only when it
                    // is hidden; otherwise it is deferred through prompt.
                    Guide.BeginShowMessageBox(InputState.instance.playerIndex, "Continue without saving?",
                        "To save your progress, you must be signed in to a gamer profile.", 
                        new string[2] { "Sign In", "Continue Without Saving" }, 0, MessageBoxIcon.Warning,
                        MessageBoxCallback, null);
                }
                else
                {
                    prompt = true;
                }
            }
            else
            {
                gamerTag = gamer.Gamertag;
            }
        }

        /// <summary>
        /// Loads the player profile.
        /// </summary>
        public void LoadProfile()
        {
            try
            {
                //If the user is signed in.
                if (gamer != null || pc)
                {
                    // doSave is false once the player chooses to continue without saving.
                    if (doSave)
                    {
                        if (storageDevice != null)
                        {
                            //If the user's storage device is still connected.
                            if (storageDevice.IsConnected)
                            {
                                //Open the container.
                                using StorageContainer container = storageDevice.OpenContainer("Banana Split Save Data");

                                //Get the player stats save file.
                                string path = Path.Combine(container.Path, "profile.bss");

                                //If the save file exists.
                                if (File.Exists(path))
                                {
                                    //Load the save file.
                                    using FileStream stream = File.Open(path, FileMode.Open);
                                    XmlSerializer serializer = new XmlSerializer(typeof(SaveFile));
                                    SaveFile load = (SaveFile)serializer.Deserialize(stream);

                                    //Load the level history.
                                    maxLevelReached = load.playerLevel;
                                    oldMaxLevel = maxLevelReached;
                                    // Progress is restored at the saved level, so the save point
                                    // and the last saved max start out equal.
                                    lastSavePoint = maxLevelReached;

                                    //Load the settings.
                                    screenScale = load.screenScaleValue;
                                    effectsVol = load.sfxVolume;
                                    musicVol = load.musicVolume;

                                    //Release the stream.
                                    stream.Close();
                                }

                                // Set even when no file exists, so a first run does not try to
                                // load again every frame.
                                profileLoaded = true;
                                container.Dispose();
                            }
                            else
                            {
                                // A disconnected device restarts selection, so Update loads again
                                // once a new device is chosen.
                                SelectStorageDevice();
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Storage errors are logged and dropped; the profile keeps its current values.
                Console.Out.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Saves the player profile.
        /// </summary>
        public void SaveProfile(bool doLevel, int currentLevel)
        {
            try
            {
                //If the game is saved to a device.
                if (doSave)
                {
                    //Create a new player data struct.
                    SaveFile file = new SaveFile();

                    //If the player has finished level or switching profiles.
                    if (doLevel && currentLevel > lastSavePoint)
                    {
                        file.playerLevel = maxLevelReached;
                        oldMaxLevel = maxLevelReached;
                        lastSavePoint = maxLevelReached;
                    }
                    else
                    {
                        file.playerLevel = oldMaxLevel;
                    }

                    file.screenScaleValue = screenScale;
                    file.sfxVolume = effectsVol;
                    file.musicVolume = musicVol;

                    if (storageDevice != null)
                    {
                        //If the user's storage device is still connected.
                        if (storageDevice.IsConnected)
                        {
                            //Open the container.
                            using StorageContainer container =
                                storageDevice.OpenContainer("Banana Split Save Data");

                            //Save the player stats.
                            string path = Path.Combine(container.Path, "profile.bss");

                            //Write the stream.
                            using FileStream stream = File.Open(path, FileMode.Create);
                            XmlSerializer serializer = new XmlSerializer(typeof(SaveFile));
                            serializer.Serialize(stream, file);
                            stream.Close();

                            container.Dispose();
                        }
                        else
                        {
                            SelectStorageDevice();
                        }
                    }
                }
                else
                {
                    // Without saving, the save point still moves forward in memory so level select
                    // follows progress.
                    if (doLevel && currentLevel > lastSavePoint)
                    {
                        //Save the player stats.
                        oldMaxLevel = maxLevelReached;
                        lastSavePoint = maxLevelReached;
                    }
                }
            }
            catch (Exception exc)
            {
                Console.Out.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Updates the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(GameTime gameTime)
        {
            //If the storage device has been selected.
            if (deviceSelected)
            {
                //If a sign in prompt is showing.
                if (prompt && !Guide.IsVisible)
                {
                    // The deferred sign-in prompt from SetupGamer or MessageBoxCallback is shown
                    // here.
                    Guide.ShowSignIn(1, false);
                    prompt = false;
                }

                // Saving follows sign-in state each frame; signing out turns saving off, signing
                // in turns it back on.
                if (gamer != null || pc)
                {
                    if (!doSave)
                    {
                        doSave = true;
                    }
                }
                else
                {
                    if (doSave)
                    {
                        doSave = false;
                    }
                }

                // Re-read every frame so a sign-in done through the Guide is picked up and the
                // profile then loads.
                gamer = Gamer.SignedInGamers[InputState.instance.playerIndex];

                if (!profileLoaded && gamer != null)
                {
                    LoadProfile();
                }

                //If the player somehow has a lower life value (bug test).
                if (noOfLives < -1)
                {
                    noOfLives = 0;
                }
            }
            else
            {
                //Load the saved data.
                SetStorage();
            }

            //Check whether the game is in demo mode.
            isInTrialMode = Guide.IsTrialMode;

            base.Update(gameTime);
        }

        /// <summary>
        /// Callback for Message Boxes.
        /// </summary>
        /// <param name="result"></param>
        public void MessageBoxCallback(IAsyncResult result)
        {
            //Get the choice.
            int? choice =
                Guide.EndShowMessageBox(result);

            //Depending on the choice.
            switch (choice)
            {
                //Sign In.
                case 0:
                    //Allow sign in.
                    prompt = true;
                    break;
                //Continue Without.
                case 1:
                    doSave = false;
                    break;
            }
        }

        /// <summary>
        /// Propmts the user to select a storage device.
        /// </summary>
        public void SelectStorageDevice()
        {
            //If the guide isn't visible.
            if (!Guide.IsVisible)
            {
                //Store the device.
                storageResult = Guide.BeginShowStorageDeviceSelector(InputState.instance.playerIndex, null, null);
                // Cleared so Update polls SetStorage until the new selection finishes.
                deviceSelected = false;
            }
        }

        /// <summary>
        /// Gets the storage device selection.
        /// </summary>
        public void SetStorage()
        {
            //If the user has selected a storage device.
            if (storageResult != null && storageResult.IsCompleted)
            {
                storageDevice = Guide.EndShowStorageDeviceSelector(storageResult);
                deviceSelected = true;

                //Setup the gamer class.
                SetupGamer();
            }
        }

        /// <summary>
        /// Prompts the player to buy the game.
        /// </summary>
        public void PurchaseGame()
        {
            //If the gamer is signed in.
            if (gamer != null)
            {
                //Retrieve the privileges.
                GamerPrivileges privileges = gamer.Privileges;

                //If the gamer can buy game features.
                if (privileges.AllowPurchaseContent)
                {
                    //Prompt the user to purchase.
                    Guide.ShowMarketplace(InputState.instance.playerIndex);
                }
                else
                {
                    //Warn the gamer sign in doesn't have permission.
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox(InputState.instance.playerIndex, "Purchase Game",
                            "To purchase, you must be signed in to a gamer profile with game purchasing privileges.",
                            new string[1] { "Cancel" }, 0, MessageBoxIcon.Warning,
                            null, null);
                    }
                }
            }
            else
            {
                //Prompt the user to sign in.
                if (!Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox(InputState.instance.playerIndex, "Purchase Game",
                        "To purchase, you must be signed in to a gamer profile.",
                        new string[2] { "Sign In", "Cancel" }, 0, MessageBoxIcon.Warning,
                        MessageBoxCallback, null);
                }
            }
        }

        /// <summary>
        /// Saves the player profile.
        /// </summary>
        public void SetLevel(int levelIndex)
        {
            //Update the current level.
            if (levelIndex > currentLevel)
            {
                oldLives = noOfLives;
                oldBananas = noOfBananas;
            }
            currentLevel = levelIndex;

            //Update the max level if the level is higher than the old max.
            if (currentLevel > maxLevelReached)
            {
                maxLevelReached = currentLevel;
            }
        }

        /// <summary>
        /// Player has collected a banana.
        /// </summary>
        public void CollectBanana()
        {
            noOfBananas++;

            //If the player has 15 bananas.
            if (noOfBananas == 15)
            {
                //Give the player another life.
                noOfLives++;
                noOfBananas = 0;
            }
        }

        /// <summary>
        /// Player has lost a life.
        /// </summary>
        public bool LoseLife()
        {
            //Remove a life.
            noOfLives--;

            // Dropping below 0 lives is game over: the stats reset to the start values and false
            // is returned.
            if (noOfLives <= -1)
            {
                noOfLives = 4;
                noOfBananas = 0;

                return false;
            }
            else
            {
                // Losing a life restores the banana count from the level start snapshot.
                noOfBananas = oldBananas;
                return true;
            }
        }

        /// <summary>
        /// Resets the current level.
        /// </summary>
        public void ResetLevel()
        {
            // The restart is marked as already paid for, so the next ResetStats skips restoring
            // and only lowers the snapshot's lives by one.
            needReset = true;
            resetStats = false;
            oldLives--;
        }

        /// <summary>
        /// Resets the current level.
        /// </summary>
        public void ResetStats()
        {
            // Only a restart not marked by ResetLevel restores the snapshot; the flag is then set
            // back for next time.
            if (resetStats)
            {
                noOfBananas = oldBananas;
                noOfLives = oldLives;
            }
            
            resetStats = true;
        }

        /// <summary>
        /// Resets stats and level completion.
        /// </summary>
        public void ResetAll()
        {
            currentLevel = 0;
            noOfLives = 4;
            oldLives = 4;
            noOfBananas = 0;
            oldBananas = 0;
            needReset = false;
            isGameOver = false;
            resetStats = true;
        }

        /// <summary>
        /// Returns whether the level needs reset.
        /// </summary>
        /// <returns></returns>
        public bool NeedReset()
        {
            // Read-once flag: true is returned a single time, then cleared.
            bool returnValue = needReset;

            if (needReset)
            {
                needReset = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Set the game to game over.
        /// </summary>
        public void GameOver()
        {
            isGameOver = true;
            noOfBananas = 0;
            oldLives = 4;
            noOfLives = 4;
            oldBananas = 0;
        }

        /// <summary>
        /// Returns whether the game is over.
        /// </summary>
        /// <returns></returns>
        public bool IsGameOver()
        {
            // Read-once like NeedReset, so only the first caller sees game over.
            bool returnValue = isGameOver;

            if (isGameOver)
            {
                isGameOver = false;
            }

            return returnValue;
        }
    }

}
