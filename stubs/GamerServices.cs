// Stand-in for Xbox LIVE's gamer services (Microsoft.Xna.Framework.GamerServices), which
// MonoGame lacks and this machine cannot reach: sign-in, the Guide's dialogs, the marketplace,
// the storage device selector and the on-screen keyboard. It is not the real service: no dialog
// is drawn, a message box is answered with its focus button, the keyboard is a line typed on the
// console, and the store sells nothing, so the game stays in trial mode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning
    }

    public enum GamerPresenceMode
    {
        None,
        AtMenu,
        Paused,
        ConfiguringSettings,
        WatchingCredits,
        GameOver,
        CornflowerBlue,
        Level
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class SignedInGamer
    {
        public string Gamertag { get; private set; }
        public GamerPresence Presence { get; private set; }
        public GamerPrivileges Privileges { get; private set; }

        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
            Presence = new GamerPresence();
            Privileges = new GamerPrivileges();
        }
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
            internal set { gamers[(int)index] = value; }
        }
    }

    public static class Gamer
    {
        /// <summary>
        /// Nobody is signed in until Guide.ShowSignIn.
        /// </summary>
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    /// <summary>
    /// The result of a Guide dialog; its callback runs on the game's thread once it completes.
    /// </summary>
    internal class GuideResult : IAsyncResult
    {
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private volatile bool isCompleted;

        public readonly AsyncCallback Callback;
        public object Value;

        public GuideResult(AsyncCallback callback, object state)
        {
            Callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return waitHandle; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get { return isCompleted; } }

        public void Complete(object value)
        {
            Value = value;
            isCompleted = true;
            waitHandle.Set();
            Guide.Finish(this);
        }
    }

    public static class Guide
    {
        private static readonly Queue<GuideResult> finished = new Queue<GuideResult>();

        /// <summary>
        /// The store stand-in answers unpaid: trial mode stays on, and only a test's own call
        /// turns it off.
        /// </summary>
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// No dialog stays on screen here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        internal static void Finish(GuideResult result)
        {
            lock (finished)
                finished.Enqueue(result);
        }

        /// <summary>
        /// Runs the callbacks of finished dialogs; GamerServicesComponent calls it each frame.
        /// </summary>
        internal static void RunCallbacks()
        {
            while (true)
            {
                GuideResult result;
                lock (finished)
                {
                    if (finished.Count == 0)
                        return;
                    result = finished.Dequeue();
                }
                if (result.Callback != null)
                    result.Callback(result);
            }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: the store can't be reached here; nothing was bought and the trial stays on.");
        }

        /// <summary>
        /// Signs in one local profile, named after this machine's user, as player one.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers[PlayerIndex.One] = new SignedInGamer(Environment.UserName);
        }

        /// <summary>
        /// No dialog can be drawn, so the box is answered with its focus button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Message box: " + title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            GuideResult result = new GuideResult(callback, state);
            result.Complete((int?)focusButton);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        /// <summary>
        /// Completes at once with the one storage device here.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(callback, state);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BananaSplit");
            result.Complete(new StorageDevice(folder));
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        /// <summary>
        /// The on-screen keyboard is one line typed on the console, read without holding up the
        /// game; the callback runs once the line is in.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + description);
            GuideResult result = new GuideResult(callback, state);
            new Thread(delegate() { result.Complete(Console.ReadLine() ?? defaultText); }) { IsBackground = true }.Start();
            return result;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            Guide.RunCallbacks();
            base.Update(gameTime);
        }
    }
}
