namespace Jalnera.Game
{
    /// <summary>
    /// States of the record button. Normal is the default (0), Activate means recording (1), and
    /// UnActivate means the time has passed (2). There is no way back to 0 except a reset.
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// According to some data judgment - Normal, RecordButton, you can press the button state identifier, general press the button will all 0. 1 is recording, 2 states, there is no return to 0
        /// </summary>
        Normal,//According to some data judgment - Normal, RecordButton, you can press the button state identifier, general press the button will all 0. 1 is recording, 2 states, there is no return to 0
        /// <summary>
        /// RecordButton, the button state flags have been pressed. 1 is recording, 2 states, there is no return to 0
        /// </summary>
        Activate,// RecordButton has been pressed, the button state flags.
        /// <summary>
        /// RecordButton, the button state flags time has passed, 1 is recording, 2 states, there is no return to 0
        /// </summary>
        UnActivate,// RecordButton has passed the time, the button state flags.
    }
}
