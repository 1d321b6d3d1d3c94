/*
 * Base screen state. Game adds it to the main canvas and drives it through its virtual hooks
 * (State.2.cs): Update updates its sprites and moves the camera with its parallax layers,
 * Deactivate clears its children and sprites, and losing or regaining focus pauses or resumes the
 * game. Subclasses override them.
 */
using System.Windows.Controls;

namespace MELTAREX.MELTAREX_Engine
{
    public partial class State : Canvas
    {
    }
}
