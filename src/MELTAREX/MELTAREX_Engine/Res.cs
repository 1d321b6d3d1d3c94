/*
 * Loads images and sound URIs from resources packaged with the application, and positions elements
 * on a Canvas. Setup must run first, because it builds the shared root prefix that LoadBitmap puts
 * in front of every file name. LoadImage and LoadRectangle both go through LoadBitmap and pass
 * back null when the resource is absent. SetPos and GetPos write and read the Canvas.Left and
 * Canvas.Top attached properties, and swallow any exception. Sound URIs are built from the bare
 * file name and never get the prefix.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Resources;

namespace MELTAREX.MELTAREX_Engine
{
    public class Res
    {
        // Subfolder containing graphics in the resources folder:
        private static string root;

        /// <summary>
        /// Setup: Specify the namespace and graphics paths:
        /// </summary>
        /// <param name="defaultNamespace">The default namespace (eg: "MELTAREX") from the project properties</param>
        /// <param name="graphicsPath">The path to your graphics folder in the resources (eg: "data")</param>
        public static void Setup(string defaultNamespace, string graphicsPath)
        {
            // With "MELTAREX" and "data", root becomes "MELTAREX;component/data/", so
            // LoadBitmap("ship.png") looks up "MELTAREX;component/data/ship.png".
            root = defaultNamespace + ";component/" + graphicsPath + "/";
        }

        /// <summary>
        /// LoadBitmap: Loads a bitmap
        /// </summary>
        /// <param name="filename">The filename of the image to load.</param>
        /// <returns>A BitmapImage if successful. Otherwise null.</returns>
        public static BitmapImage LoadBitmap(string filename)
        {
            BitmapImage result = null;

            // Application.GetResourceStream returns null when no packaged resource matches the
            // URI, and the null check below relies on that.
            StreamResourceInfo streamInfo = Application.GetResourceStream(
                new Uri(root + filename, UriKind.Relative));

            if (streamInfo != null)
            {
                result = new BitmapImage();
                // The bitmap decodes from the resource stream, so one BitmapImage can be shared as
                // the Source of many Image controls, as the text displays do.
                result.SetSource(streamInfo.Stream);
            }

            return result;
        }

        /// <summary>
        /// LoadImage: Loads an Image.
        /// </summary>
        /// <param name="filename">The filename of the image.</param>
        /// <returns>An Image control. null if failed.</returns>
        public static Image LoadImage(string filename)
        {
            Image result = null;
            // When the lookup fails, no Image is created and null is passed straight back.
            BitmapImage bmp = LoadBitmap(filename);
            if (bmp != null)
            {
                result = new Image();
                result.Source = bmp;
            }
            return result;
        }

        /// <summary>
        /// LoadRectangle: Loads a rectangle with an ImageBrush.
        /// </summary>
        /// <param name="filename">The filename of the image.</param>
        /// <param name="width">The width in pixels of the rectangle, which may be wider than the source image to tile.</param>
        /// <param name="height">The height in pixels of the rectangle, which may be higher than the source image to tile.</param>
        /// <returns>A Rectangle control. null if failed.</returns>
        public static Rectangle LoadRectangle(string filename, int width, int height)
        {
            Rectangle result = null;
            BitmapImage bmp = LoadBitmap(filename);

            // When the bitmap is missing, the caller gets null and no rectangle is built.
            if (bmp != null)
            {
                result = new Rectangle();
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = bmp;
                result.Width = width;
                result.Height = height;
                result.Fill = brush;
            }
            return result;
        }


        /// <summary>
        /// SetPos: Sets the position of a UIElement.
        /// </summary>
        /// <param name="obj">The UIElement</param>
        /// <param name="xPos">The X position on the canvas.</param>
        /// <param name="yPos">The Y position on the canvas.</param>
        public static void SetPos(UIElement obj, double xPos, double yPos)
        {
            // Any exception from setting the attached properties is caught and ignored, so a
            // failed move leaves the element where it was and reports nothing.
            try
            {
                obj.SetValue(Canvas.LeftProperty, xPos);
                obj.SetValue(Canvas.TopProperty, yPos);
            }
            catch (Exception)
            {
                // The object is probably not inside a canvas.
            }

        }

        /// <summary>
        /// GetPos: Gets the position of a UIElement.
        /// </summary>
        /// <param name="obj">The UIElement</param>
        /// <returns>The current position.</returns>
        public static Point GetPos(UIElement obj)
        {
            try
            {
                // When reading fails, the catch returns a NaN pair, so callers should test with
                // double.IsNaN rather than compare against a position.
                return new Point((double)obj.GetValue(Canvas.LeftProperty), (double)obj.GetValue(Canvas.TopProperty));
            }
            catch (Exception)
            {
                // The object is probably not inside a canvas.
                return new Point(Double.NaN, Double.NaN);
            }
        }


        // Load a sound from the sound folder:
        public static Uri LoadSoundSource(string filename)
        {
            // The file name becomes a relative URI exactly as given, without the root prefix that
            // Setup builds for bitmaps.
            return new Uri(filename, UriKind.Relative);
        }
    }
}
