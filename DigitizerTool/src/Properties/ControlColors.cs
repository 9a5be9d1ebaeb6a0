using System.Drawing;

namespace Digitizer_Tool.Properties
{
    /// <summary>
    /// Colours shared by the program's own drawn controls (title, wizard steps, glass buttons).
    /// </summary>
    internal static class ControlColors
    {
        // Marker of a reached wizard step.
        public static readonly Color StepReached = Color.Orange;
        // Marker and text of a step not reached yet.
        public static readonly Color StepDimmed = Color.FromArgb(140, 150, 190);
        // Band behind a reached step and the top shine of a glass button.
        public static readonly Color Shine = Color.FromArgb(70, Color.White);
        // Drop shadow under the application title.
        public static readonly Color TitleShadow = Color.FromArgb(110, Color.Black);
    }
}
