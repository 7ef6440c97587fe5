using System;

namespace BananaSplit
{
    /// <summary>
    /// Serializable so the whole save record can be written and read in one piece.
    /// </summary>
    [Serializable]
    public struct SaveFile
    {
        /// <summary>
        /// Highest level reached; levels up to this are unlocked.
        /// </summary>
        public int playerLevel;    //Used for unlocking levels

        //Options stuff
        public float screenScaleValue;   //The reduction size of the screen settings
        public float sfxVolume;     //The sound effects volume
        public float musicVolume;   //All music volume
    }
}
