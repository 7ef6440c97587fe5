namespace BananaSplit
{
    /// <summary>
    /// Mouse Button Enumerator
    /// </summary>
    public enum MouseButtons
    {
        /// <summary>
        /// Mouse buttons the input code can query.
        /// </summary>
        LeftButton,
        MiddleButton,
        RightButton,
        XButton1,
        XButton2
    };
}
