/*
 * Holds KeyMgr's static mouse state and adds queries on the shared _keys array. The instance
 * handlers write the button flag and pointer position, and the static getters read them, so every
 * caller sees the last event received.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Ink;

namespace MELTAREX.MELTAREX_Engine
{
    public partial class KeyMgr
    {
        private static bool _mouse;
        private static Point _mousePoint;
        private static UserControl _target;

        public static bool Down( Key k )
        {
            int c = ( int )k;
            // Key codes outside 0 to 82 return false instead of indexing _keys.
            return ( c >= 0 && c <= 82 ) && _keys[c];
        }
        public static Key AreAnyLetterKeysPressed()
        {
            // Letters
            int c = ( int )Key.A;
            int end = ( int )Key.Z;

            // Relies on the letter keys being consecutive in the Key enum, and returns the first
            // held key from A to Z, so holding A and Q reports A.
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
            // Position is taken relative to the root element and changes only on move events, so a
            // click reports where the pointer last moved.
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
