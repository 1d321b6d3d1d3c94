/*
 * Countdown of the engine's menu state: _main_timer holds the seconds left, and the menu ticks it
 * every frame with the elapsed seconds while it is above 0.
 */
namespace MELTAREX.MELTAREX_Engine
{
    public class Launch_Clock
    {
        public double _main_timer;

        public Launch_Clock()
        {
            _main_timer = 1.0;
        }

        // Tick: take the elapsed seconds off the time left.
        public void Tick(double elapsed)
        {
            _main_timer -= elapsed;
        }
    }
}
