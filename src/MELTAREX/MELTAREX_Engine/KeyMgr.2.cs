using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Ink;

namespace MELTAREX.MELTAREX_Engine
{
    /// <summary>
    /// Static keyboard and mouse state fed by events on one UserControl; constructing a second one
    /// replaces the target and clears all state.
    /// </summary>
    public class KeyMgr
    {
        /// <summary>
        /// Indexed by Key value; keys at or above 255 are not tracked.
        /// </summary>
        private static bool[] _keys = new bool[255];

        private static bool _mouse;
        private static Point _mousePoint;
        private static UserControl _target;

        public KeyMgr( UserControl target )
        {
            _target = target;
            ClearKeyPresses();

            _target.KeyDown += new KeyEventHandler( OnKeyDown );
            _target.KeyUp += new KeyEventHandler( OnKeyUp );

            _target.MouseLeftButtonDown += new MouseButtonEventHandler( OnMouseDown );
            _target.MouseLeftButtonUp += new MouseButtonEventHandler( OnMouseUp );
            _target.MouseMove += new MouseEventHandler( OnMouseMove );
            _target.MouseEnter += new MouseEventHandler( OnMouseEnter );
            _target.MouseLeave += new MouseEventHandler( OnMouseLeave );
        }
        public static void ClearKeyPresses()
        {
            for ( int i = 0; i < 255; ++i )
                _keys[i] = false;
            _mouse = false;
        }
        public static bool Down( Key k )
        {
            int c = ( int )k;
            // Only key values 0 to 82 are reported; higher values always read as up.
            return ( c >= 0 && c <= 82 ) && _keys[c];
        }
        public static Key AreAnyLetterKeysPressed()
        {
            // Letters
            int c = ( int )Key.A;
            int end = ( int )Key.Z;

            // Relies on Key.A to Key.Z being consecutive values.
            for ( ; c <= end; c++ )
            {
                if ( _keys[c] )
                    return ( Key )c;
            }

            return Key.None;
        }    
        public static bool MouseDown()
        {
            return _mouse;
        }
        public static Point MousePoint()
        {
            return _mousePoint;
        }
        public static void ClearModifiers()
        {
            _keys[( int )Key.Alt] = false;
            _keys[( int )Key.Ctrl] = false;
            _keys[( int )Key.Shift] = false;
            _keys[( int )Key.CapsLock] = false;
        }

        private void OnKeyDown( object sender, KeyEventArgs e )
        {
            int c = ( int )e.Key;
            if ( c < _keys.Length )
                _keys[c] = true;
        }
        private void OnKeyUp( object sender, KeyEventArgs e )
        {
            int c = ( int )e.Key;
            if ( c < _keys.Length )
                _keys[c] = false;
        }
        private void OnMouseDown( object sender, MouseButtonEventArgs e )
        {
            _mouse = true;
        }
        private void OnMouseUp( object sender, MouseButtonEventArgs e )
        {
            _mouse = false;
        }
        private void OnMouseMove( object sender, MouseEventArgs e )
        {
            // Position is taken relative to the root visual, not the target control.
            _mousePoint = e.GetPosition( null );
        }
        private void OnMouseEnter( object sender, MouseEventArgs e )
        {
        }
        private void OnMouseLeave( object sender, MouseEventArgs e )
        {
        }
    }
}
