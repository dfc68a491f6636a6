namespace siemens.zallabex.ui.wpf
{
    public enum ControlType
    {
        // error type : ControlType.Error
        Error,
        // warning type : ControlType.Warning
        Warning,
        // success type : ControlType.Success
        Success,
        // text type : ControlType.Text
        Text,
        // undefined : ControlType.Undefined
        Undefined
    }
}
