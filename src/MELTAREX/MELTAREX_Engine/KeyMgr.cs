/*
 * Tracks the control's keyboard. _keys records whether each key is currently down, while
 * _keyPressed latches a press until it is read once. Both arrays are static and are created only
 * by the constructor, so no static method may run before a KeyMgr exists. GetGamePadKeys turns the
 * down-state into one direction or fire code for either of two key layouts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Invadians.Game_Code.InvadiansCode;

namespace MELTAREX.MELTAREX_Engine
{
    public partial class KeyMgr
    {  
        private static bool[] _keys;
        private static bool[] _keyPressed;

        public static bool IgnoreNextKeyUp = false;

        public KeyMgr(UserControl control)
        {
            _keys = new bool[256];
            _keyPressed = new bool[256];
            _target = control;
            // Handlers attach to the given control, so keys register only while it has keyboard
            // focus.
            control.KeyDown += KeyMgr_KeyDown;
            control.KeyUp   += KeyMgr_KeyUp;
            ClearKeyPresses();

            _target.MouseLeftButtonDown += new MouseButtonEventHandler( OnMouseDown );
            _target.MouseLeftButtonUp += new MouseButtonEventHandler( OnMouseUp );
            _target.MouseMove += new MouseEventHandler( OnMouseMove );
            _target.MouseEnter += new MouseEventHandler( OnMouseEnter );
            _target.MouseLeave += new MouseEventHandler( OnMouseLeave );
        }

        public static bool IsKeyPressed(Key key)   
        {
            // Read-and-clear: the call returns true once per KeyDown, and a second call returns
            // false until the next KeyDown.
            bool state = _keyPressed[(int)key];
            _keyPressed[(int)key] = false;
            return state;
        }
        
        /// <summary>
        /// Drops the latched presses, the held keys and the mouse button, so a key used to leave a
        /// screen does not carry over.
        /// </summary>
        public static void ClearKeyPresses()
        {
            for (int i = 0; i < 256; i++)
            {
                _keyPressed[i] = false;
                _keys[i] = false;
            }
            _mouse = false;
        }

        public static bool IsKeyDown(Key key)      
        {
            return _keys[(int)key];
        }

        private static void KeyMgr_KeyDown(object sender, KeyEventArgs e)
        {
            _keys[(int)e.Key] = true;
            _keyPressed[(int)e.Key] = true;
            // Marking the event handled stops it from routing further up the tree.
            e.Handled = true;
        }

        private static void KeyMgr_KeyUp(object sender, KeyEventArgs e)
        {

            // When V is released, P's down and pressed flags are also cleared.
            if (e.Key == Key.V)
            {
                _keys[(int)Key.P] = false;
                _keyPressed[(int)Key.P] = false;
            }

            // IgnoreNextKeyUp skips exactly one release of any key, leaving that key recorded as
            // down, and then resets itself.
            if (IgnoreNextKeyUp == true)
                IgnoreNextKeyUp = false;
            else
                _keys[(int)e.Key] = false;
                        
        }

        /// <summary>
        /// The first match wins, in the order up, down, right, left, fire. Holding Up and Space
        /// returns only UP. Controller values other than 0 and 1 always give NOT_MOVING.
        /// </summary>
        public static int GetGamePadKeys(int controller)
        {
            if (controller == 0)
            {
                if (IsKeyDown(Key.Up) || IsKeyDown(Key.W) || IsKeyDown(Key.Enter))
                    return ConstantValues.UP;
                else if (IsKeyDown(Key.Down) || IsKeyDown(Key.S) || IsKeyDown(Key.Y))
                    return ConstantValues.DOWN;
                else if (IsKeyDown(Key.Right) || IsKeyDown(Key.D))
                    return ConstantValues.RIGHT;
                else if (IsKeyDown(Key.Left) || IsKeyDown(Key.A))
                    return ConstantValues.LEFT;
                else if (IsKeyDown(Key.Space) || IsKeyDown(Key.LeftCtrl) || IsKeyDown(Key.RightCtrl))
                    return ConstantValues.FIRE;
            }
            else if (controller == 1)
            {
                    if (IsKeyDown(Key.NumPad8) || IsKeyDown(Key.T))
                        return ConstantValues.UP;
                    else if (IsKeyDown(Key.NumPad5) || IsKeyDown(Key.G) || IsKeyDown(Key.B))
                        return ConstantValues.DOWN;
                    else if (IsKeyDown(Key.NumPad6) || IsKeyDown(Key.H))
                        return ConstantValues.RIGHT;
                    else if (IsKeyDown(Key.NumPad4) || IsKeyDown(Key.F))
                        return ConstantValues.LEFT;
                    else if (IsKeyDown(Key.NumPad0) || IsKeyDown(Key.Tab) || IsKeyDown(Key.Escape))
                        return ConstantValues.FIRE;
            }

            return ConstantValues.NOT_MOVING;
        }
    }
}
