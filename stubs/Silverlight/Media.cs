/*
 * Stand-in for Silverlight's runtime, System.Windows.Media and System.Windows.Media.Imaging:
 * brushes, clips and bitmaps as plain values. A BitmapImage reads only its size from the PNG
 * header and remembers which resource it came from. CompositionTarget.Rendering is raised by the
 * plug-in's stand-in once a frame.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace System.Windows.Media
{
    public class ImageSource : DependencyObject
    {
    }

    public class Brush : DependencyObject
    {
    }

    public struct Color
    {
        private byte _a, _r, _g, _b;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { _a = a, _r = r, _g = g, _b = b };
        }

        public override string ToString() { return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", _a, _r, _g, _b); }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { BrushColor = color; }

        internal Color BrushColor { get; private set; }
    }

    public enum Stretch { None }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class Geometry : DependencyObject
    {
    }

    public class RectangleGeometry : Geometry
    {
        public static readonly DependencyProperty RectProperty = new DependencyProperty(new Rect());

        public Rect Rect
        {
            get { return (Rect)GetValue(RectProperty); }
            set { SetValue(RectProperty, value); }
        }
    }

    public class ScaleTransform : DependencyObject
    {
        public double ScaleX { get; set; } = 1;
    }

    public static class CompositionTarget
    {
        public static event EventHandler Rendering;

        internal static void RaiseRendering() { Rendering?.Invoke(null, EventArgs.Empty); }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }
        internal string ResourceName { get; private set; }

        // A PNG starts with its 8-byte signature and the IHDR chunk: length, "IHDR", then the
        // width and height as big-endian 32-bit numbers.
        public void SetSource(Stream streamSource)
        {
            byte[] header = new byte[24];
            streamSource.ReadExactly(header, 0, header.Length);
            PixelWidth = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16));
            PixelHeight = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20));
            Application.ResourceNames.TryGetValue(streamSource, out string name);
            ResourceName = name;
        }
    }
}
