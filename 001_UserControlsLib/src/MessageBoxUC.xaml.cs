/*
 * Declares the message box button choices and message kinds as plain enums.
 */
namespace UserControlsLib
{
    public enum Buttons
    {
        BtnOk,
        BtnCancel,
        BtnYes,
        BtnNo
    }

    public enum InfoKind
    {
        Info,
        Question,
        Warning,
        Error
    }
}
