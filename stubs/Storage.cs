// Stand-in for the Xbox storage devices (Microsoft.Xna.Framework.Storage), which MonoGame
// lacks: the one device here is a folder, and a container is a subfolder of it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        private readonly string folder;

        internal StorageDevice(string folder)
        {
            this.folder = folder;
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(folder, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// The folder the game runs from, the one that holds Content.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }

        public void Dispose()
        {
        }
    }
}
