using System.Windows;

namespace MELTAREX.MELTAREX_Engine
{
    /// <summary>
    /// Base for UI elements; holds a single shared "pressed" element across all instances.
    /// </summary>
    public class EZUI
    {
        protected static EZUI _pressed;

        /// <summary>
        /// Clears the shared pressed element for every EZUI subclass at once.
        /// </summary>
        public static void ResetPress()
        {
            _pressed = null;
        }

        /// <summary>
        /// EZUI keeps no buttons, only the pressed element, which this clears.
        /// </summary>
        public static void ClearButtons()
        {
            ResetPress();
        }
    }

    /// <summary>
    /// Settings for an EZUI element; made with no arguments.
    /// </summary>
    public class EZUIParam
    {
    }
}
