/*
 * Names the controller inputs passed to InputState; Credits, for example, reads A for scroll speed
 * and for leaving the end screen. Values count up from zero in declared order, so inserting a
 * member renumbers every member after it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BananaSplit
{
    /// <summary>
    /// 360 Controller Enumerator
    /// </summary>
    public enum PadButtons
    {
        A,
        B,
        X,
        Y,
        Start,
        Select,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftStickClick,
        RightStickClick,
        LB,
        RB,
        LeftTrigger,
        RightTrigger,
        BigButton,
        LeftStick,
        RightStick,
        LeftStickDigUp,
        LeftStickDigDown,
        LeftStickDigLeft,
        LeftStickDigRight,
        RightStickDigUp,
        RightStickDigDown,
        RightStickDigLeft,
        RightStickDigRight,
        LeftTriggerDig,
        RightTriggerDig
    };
}
