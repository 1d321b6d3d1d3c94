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
    }
}
