namespace siemens.zallabex.ui.wpf
{
    public enum StepperType
    {
        // Displays error icon stepper type
        Error,

        // Displays warning icon stepper type
        Warning,

        // Displays success icon stepper type
        Success,

        // Displays undefined icon stepper type
        Undefined
    }
    public enum StepperColorType
    {
        /// <summary>
        /// Primary is 0 and the default.
        /// </summary>
        Primary,

        Neutral
    }
}
