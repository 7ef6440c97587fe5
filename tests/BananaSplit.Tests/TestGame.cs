using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

// One game window at a time: the tests share the game's static instances.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BananaSplit.Tests
{
    /// <summary>
    /// The game as Program.Main builds it, started as Game.Run starts it and then stepped at 60
    /// frames a second of game time.
    /// </summary>
    internal sealed class TestGame : global::BananaSplit.BananaSplit
    {
        private TimeSpan total;
        private string window;

        private static int count;

        public TestGame(bool editor = false)
        {
            // Each game saves to a folder of its own, not the user's.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "BananaSplitTests", Guid.NewGuid().ToString()));
            editorMode = editor;
            // As Game.Run starts: the initialisation, then one Update of zero time.
            typeof(Game).GetMethod("DoInitialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            Update(new GameTime());
            Window.Title = "BananaSplitTest" + (++count);
        }

        /// <summary>
        /// The window is only hidden: MonoGame's shutdown of OpenAL on dispose leaves no sound for
        /// the next game of the same run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (window != null)
                Run("windowunmap " + window);
        }

        /// <summary>
        /// Each frame first takes the window's events, as Game.Run's loop does, so keys and mouse
        /// sent to the display reach the game.
        /// </summary>
        private void PumpEvents()
        {
            object platform = Field(typeof(Game), "Platform").GetValue(this);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(platform, null);
        }

        public void Step(int frames = 1)
        {
            TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            for (int i = 0; i < frames; i++)
            {
                total += frame;
                GameTime gameTime = new GameTime(total, frame);
                PumpEvents();
                Update(gameTime);
                Draw(gameTime);
            }
        }

        /// <summary>
        /// Runs the splash through to the title menu, then presses Start there: the storage device
        /// is picked, the message box is answered Sign In and the local profile signs in.
        /// </summary>
        public void StartAtMenu()
        {
            Step(60 * 7);
            Press("Return");
            Step(5);
        }

        /// <summary>
        /// Starts play at a level index, with the lines the menu runs for New Game.
        /// </summary>
        public World Play(int levelIndex)
        {
            World world = new World(this, Services);
            world.SetInitialLevel(levelIndex);
            world.Initialize();
            Set(this, "world", world);
            Set(this, "gameState", EGameState.GAME);
            Set(this, "gameMusic", SoundManager.instance.PlaySound("GameMusic"));
            // The fade out, the load and the fade back in.
            Step(40);
            return world;
        }

        public static Level LevelOf(World world)
        {
            return Get<Level>(world, "level");
        }

        public static List<Entity> Entities(Level level)
        {
            return Get<List<Entity>>(level, "entities");
        }

        public static Player PlayerOf(Level level)
        {
            return (Player)Entities(level).Find(e => e.EntityType == EntityType.Player);
        }

        /// <summary>
        /// Holds a key (an xdotool key name) on the test's display for some frames.
        /// </summary>
        public void Press(string key, int frames = 3)
        {
            Xdo("keydown " + key);
            Step(frames);
            Xdo("keyup " + key);
            Step(2);
        }

        /// <summary>
        /// Runs xdotool against this game's window; %w in the arguments stands for the window.
        /// </summary>
        public void Xdo(string args)
        {
            if (window == null)
            {
                window = Run("search --name ^" + Window.Title + "$").Trim();
                // Game.Run shows the window before its loop; RunOneFrame does not.
                Run("windowmap --sync " + window);
                Run("mousemove --window " + window + " 640 360");
                Run("windowfocus " + window);
            }
            Run(args.Replace("%w", window));
            Thread.Sleep(30);
        }

        private static string Run(string args)
        {
            using (Process xdo = Process.Start(new ProcessStartInfo("xdotool", args) { RedirectStandardOutput = true }))
            {
                string output = xdo.StandardOutput.ReadToEnd();
                xdo.WaitForExit();
                return output;
            }
        }

        public T Get<T>(string field)
        {
            return (T)Field(GetType().BaseType, field).GetValue(this);
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)Field(owner.GetType(), field).GetValue(owner);
        }

        public static void Set(object owner, string field, object value)
        {
            Field(owner.GetType(), field).SetValue(owner, value);
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                    return info;
            }
            throw new MissingFieldException(name);
        }
    }
}
