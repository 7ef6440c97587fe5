namespace BananaSplit
{
    /// <summary>
    /// Enumerator For MainMenu Items
    /// </summary>
    public enum EMenuItems
    {
        /// <summary>
        /// Main menu entries, in menu order.
        /// </summary>
        Start,
        LevelSelect,
        Options, 
        Quit,
        Purchase
    }
    /// <summary>
    /// Enumerator For Options Items
    /// </summary>
    public enum EOptionsMenuItems
    {
        /// <summary>
        /// Options menu entries, in menu order.
        /// </summary>
        ScreenReduction,
        SFX,
        Music,
        MainMenu
    }
    /// <summary>
    /// Enumerator For Pause Items
    /// </summary>
    public enum EPauseMenuItems
    {
        /// <summary>
        /// Pause menu entries, in menu order.
        /// </summary>
        Resume,
        Quit
    }
}
