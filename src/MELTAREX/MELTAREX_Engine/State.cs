/*
 * Base screen state. Game adds it to the main canvas and drives it through these empty virtual
 * hooks, which subclasses override.
 */
using System.Windows.Controls;

namespace MELTAREX.MELTAREX_Engine
{
    public class State : Canvas
    {
        public virtual void Update()
        {
        }

        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        public virtual void OnLostFocus()
        {
        }

        public virtual void OnGotFocus()
        {
        }
    }
}
