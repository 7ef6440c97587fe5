using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

// One game window at a time: the tests share the game's static instances.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BananaSplit.Tests
{
    /// <summary>
    /// The game as Program.Main builds it, initialised by one real frame and then stepped at
    /// 60 frames a second of game time.
    /// </summary>
    public sealed class TestGame : global::BananaSplit.BananaSplit
    {
        private TimeSpan total;

        static TestGame()
        {
            // Saves go to a folder of the test run's own, not the user's.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "BananaSplitTests" + Environment.ProcessId));
        }

        public TestGame()
        {
            RunOneFrame();
        }

        public void Step(int frames = 1)
        {
            TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
            for (int i = 0; i < frames; i++)
            {
                total += frame;
                GameTime gameTime = new GameTime(total, frame);
                Update(gameTime);
                Draw(gameTime);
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
