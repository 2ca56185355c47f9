namespace RENNOTIA.Core.OnGUI
{
    /// <summary>
    /// Shared sizes of the immediate-mode debug windows.
    /// </summary>
    public static class OnGUIUtils
    {
        /// <summary>
        /// Height of a window's title-bar buttons, in pixels.
        /// </summary>
        public const float BUTTON_HEIGHT = 20f;
    }
}
