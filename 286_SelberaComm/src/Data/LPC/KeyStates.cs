/*
 * Names keypad key states with fixed codes, zero meaning unknown.
 */
namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 按键状态
    /// </summary>
    public enum KeyStates
    {
        UnKnown = 0,
        PRESS = 1,
        DOWN = 2
    }
}
