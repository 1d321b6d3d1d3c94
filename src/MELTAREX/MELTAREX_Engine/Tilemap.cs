/*
 * Builds a tile-based level on a Canvas and answers collision queries against it. Init loads one
 * bitmap per resource name and adds an objects layer and a tile layer to the parent. CreateLevel
 * then places a filled Rectangle for each nonzero cell of the row-major tile array. CollideX and
 * CollideY probe a sprite's leading edge through LineCheckV and LineCheckH, snap the sprite to the
 * tile boundary and notify it. Export writes the same tile array as run-length text.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace MELTAREX.MELTAREX_Engine
{
    public class Tilemap
    {
        /// <summary>
        /// Row-major with one entry per cell: 0 means empty, and a value n draws _tiles[n - 1].
        /// </summary>
        protected uint[] _tileData;
        protected BitmapImage[] _tiles;
        protected uint _widthInTiles;
        protected uint _heightInTiles;
        protected uint _tileSize;

        protected Canvas _layer;
        protected Canvas _parent;
        protected Canvas _levelObjectsLayer;

        public Tilemap()
        {
            _tileData = null;
            _tiles = null;
        }
        public virtual void Init( Canvas layer, Size sizeInTiles, uint[] tileData, uint tileSize, string[] resources, String extraResourcePath )
        {
            // Init has an effect only when resources is nonempty; otherwise every field keeps its
            // constructor value and the map has no tiles.
            if ( resources.Length > 0 )
            {
                _widthInTiles = ( uint )sizeInTiles.Width;
                _heightInTiles = ( uint )sizeInTiles.Height;
                _tileData = tileData;
                _tileSize = tileSize;
                _parent = layer;

                _levelObjectsLayer = new Canvas();
                // The objects layer is added before the tile layer, so tiles are drawn over level
                // objects placed in it.
                _parent.Children.Add( _levelObjectsLayer );

                _layer = new Canvas();
                _parent.Children.Add( _layer );

                _tiles = new BitmapImage[resources.Length];
                for ( uint i = 0; i < _tiles.Length; ++i )
                {
                    if ( extraResourcePath != null && extraResourcePath.Length > 0 )
                        _tiles[i] = Res.LoadBitmap( extraResourcePath + "/" + resources[i] );
                    else
                        _tiles[i] = Res.LoadBitmap( resources[i] );
                }
                

                // Only the first bitmap is checked; if it loaded, the level is built.
                if ( _tiles[0] == null )
                {
                    MessageBox.Show( "There was a problem creating your tiles.");
                }
                else
                {
                    CreateLevel();
                }
            }
        }
        protected virtual void CreateLevel()
        {
            Rectangle newTile;
            ImageBrush tbrush;
            for ( uint i = 0; i < _tileData.Length; ++i )
            {
                if ( _tileData[i] == 0 )
                {
                    /* NO TILE */
                }
                else
                {
                    newTile = new Rectangle();
                    newTile.Width = _tileSize;
                    newTile.Height = _tileSize;
                    tbrush = new ImageBrush();
                    tbrush.ImageSource = _tiles[_tileData[i] - 1];
                    newTile.Fill = tbrush;
                    _layer.Children.Add( newTile );
                    // Cell i sits at column i % width and row i / width; with a width of 10 and
                    // 32-pixel tiles, i = 23 lands at (96, 64).
                    Res.SetPos( newTile, i % _widthInTiles * _tileSize, i / _widthInTiles * _tileSize );
                }
            }
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Runs of equal values are written as the value, R and the count, and single values as the
        /// value alone, separated by commas; for example 0,0,0,5,7,7 exports as 0R3,5,7R2, and an
        /// empty array gives an empty string.
        /// </summary>
        public virtual string Export()
        {
            string p = "";

            int c = -1, repeats = 0;
            bool first = true;

            for ( uint i = 0; i < _tileData.Length; ++i )
            {
                if ( _tileData[i] == c )
                    ++repeats;
                else
                {
                    // No comma precedes the first run, because first stays true until the first
                    // run is written, when the second distinct value appears and c is 0 or more.
                    if ( !first ) p += ",";
                    else if ( first && c >= 0 )
                        first = false;

                    if ( repeats > 1 )
                        p += c + "R" + repeats;
                    else if ( repeats == 1 )
                        p += c;

                    repeats = 1;
                    c = ( int )_tileData[i];
                }
            }
            // Writes the last run, which the loop leaves pending.
            if ( !first ) p += ",";
            if ( repeats > 1 )
                p += c + "R" + repeats;
            else if ( repeats == 1 )
                p += c;

            return p;
        }

        public void CollideX( Sprite spr )
        {
            if ( !spr.Alive ) return;

            Rect r = spr.GetRect();
            double x;
            // The bias trims both ends of the vertical edge tested, so a tile touched only at a
            // corner does not stop horizontal movement.
            double y1 = r.Y + spr.GetBias();
            double y2 = r.Y + r.Height - spr.GetBias();

            if ( spr.Velocity.X > 0 )
            {
                x = r.X + r.Width;
                if ( LineCheckV( x, y1, y2 ) )
                {
                    // Puts the sprite's right side on the tile boundary; with 32-pixel tiles, a
                    // width of 20 and X = 50, (int)(1.5625 + 0.625) = 2 gives 2 * 32 - 20 = 44.
                    spr.Position.X = ( ( int )( spr.Position.X / _tileSize + r.Width / _tileSize ) * _tileSize ) - r.Width;
                    spr.HitRight();
                }
            }
            else if ( spr.Velocity.X < 0 )
            {
                x = r.X;
                if ( LineCheckV( x, y1, y2 ) )
                {
                    // Moves the left side to the start of the next tile column: X = 50 with
                    // 32-pixel tiles gives (int)2.5625 * 32 = 64.
                    spr.Position.X = ( int )( spr.Position.X / _tileSize + 1 ) * _tileSize;
                    spr.HitLeft();
                }
            }
        }

        public void CollideY( Sprite spr )
        {
            if ( !spr.Alive ) return;

            // OnGround is cleared on every call, so it is false afterwards unless something run
            // during this call sets it.
            spr.OnGround = false;
            Rect r = spr.GetRect();
            double x1 = r.X + spr.GetBias();
            double x2 = r.X + r.Width - spr.GetBias();
            double y;

            // Positive vertical velocity tests the top edge and reports a ceiling hit; negative
            // velocity tests the bottom edge and reports a floor hit.
            if ( spr.Velocity.Y > 0 )
            {
                y = r.Y;
                if ( LineCheckH( y, x1, x2 ) )
                {
                    spr.Position.Y = ( int )( spr.Position.Y / _tileSize + 1 ) * _tileSize;
                    spr.HitCeiling();
                }
            }
            else if ( spr.Velocity.Y < 0 )
            {
                y = r.Y + r.Height;
                if ( LineCheckH( y, x1, x2 ) )
                {
                    spr.Position.Y = ( ( int )( spr.Position.Y / _tileSize + r.Height / _tileSize ) * _tileSize ) - r.Height;
                    spr.HitFloor();
                }
            }
        }

        public Size GetSize()
        {
            // Size in pixels, not tiles.
            return new Size( _widthInTiles * _tileSize, _heightInTiles * _tileSize );
        }
        public Canvas GetObjectsLayer()
        {
            return _levelObjectsLayer;
        }

        private bool LineCheckH( double y, double x1, double x2 )
        {
            // A line with any end outside the map reports no hit, so a sprite partly off the map
            // passes through tiles near the border.
            if ( y < 0 || y >= _heightInTiles * _tileSize || x1 < 0 || x1 >= _widthInTiles * _tileSize || x2 < 0 || x2 >= _widthInTiles * _tileSize )
                return false;

            // Samples one point per tile width from x1, then tests x2 separately because the steps
            // can stop short of the last tile spanned; each sample reads index column + row *
            // width.
            for ( double s = x1; s < x2; s += _tileSize )
                if ( ( _tileData[( int )( ( Math.Floor( s / _tileSize ) ) + Math.Floor( y / _tileSize ) * _widthInTiles )] ) != 0 )
                    return true;


            return _tileData[( int )( Math.Floor( x2 / _tileSize ) + Math.Floor( y / _tileSize ) * _widthInTiles )] != 0;
        }
        private bool LineCheckV( double x, double y1, double y2 )
        {
            if ( x < 0 || x >= _widthInTiles * _tileSize || y1 < 0 || y1 >= _heightInTiles * _tileSize || y2 < 0 || y2 >= _heightInTiles * _tileSize )
                return false;

            // Same sampling as LineCheckH but along a vertical line, with y2 tested after the
            // loop.
            for ( double s = y1; s < y2; s += _tileSize )
                if ( ( _tileData[( int )( Math.Floor( x / _tileSize ) + Math.Floor( s / _tileSize ) * _widthInTiles )] ) != 0 )
                    return true;


            return _tileData[( int )( ( Math.Floor( x / _tileSize ) ) + Math.Floor( y2 / _tileSize ) * _widthInTiles )] != 0;
        }
    }
}
