/*
 * Shows an integer using a digit strip with 35 by 30 cells for 0–9. There is one Image per decimal
 * digit, clipped and shifted like the text displays, with a 15-pixel advance. Right alignment
 * starts the first slot 15 px per digit to the left of x. AlterNumber updates the digits in place
 * and rebuilds the Images only when the digit count changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Windows.Controls;
using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
    public class NumberDisplay
    {

        BitmapImage bmpNumberFont;

        int xLoc;
        int yLoc;
        bool bRightAligned;
        int iNumber;

        Image[] imgDigits;
        RectangleGeometry[] rectArray;

        Canvas Layer;

        /// <summary>
        /// Our class constructor:
        /// </summary>
        public NumberDisplay(Canvas layer, BitmapImage NumberFont, int Number, int x, int y, bool RightAligned)
        {
            bmpNumberFont = NumberFont;
            xLoc = x;
            yLoc = y;
            bRightAligned = RightAligned;
            iNumber = Number;
            Layer = layer;

            // The digit count comes from the decimal string of the number.
            int iSize = Number.ToString().Length;

            if (bRightAligned == true)
                x = xLoc-15*iSize;

            imgDigits = new Image[iSize];
            rectArray = new RectangleGeometry[iSize];

			for (int i = 0; i < iSize; i += 1)
            {
                imgDigits[i] = new Image();
                imgDigits[i].Source = NumberFont;
                Layer.Children.Add(imgDigits[i]);
                Res.SetPos(imgDigits[i], 0, 0);
                imgDigits[i].Visibility = Visibility.Visible;
                rectArray[i] = new RectangleGeometry();
                // nthdigit(iNumber, iSize - i) reads digits from the most significant one. For
                // 407, slots 0, 1 and 2 get 4, 0 and 7.
                rectArray[i].Rect = new Rect(nthdigit(iNumber, iSize-i)*35, 0, 35, 30);
                imgDigits[i].Clip = rectArray[i];

                // Example: x = 100 with 407. Digit 4 sits at 100 - 140 = -40, so its cell shows at
                // 100. The 0 shows at 115 and the 7 at 130.
                Res.SetPos(imgDigits[i], x - nthdigit(iNumber, iSize - i) * 35 + i * 15, y);

            }
        }

        public void AlterNumber(int Value)
        {
            if (iNumber != Value)
            {

                

                // The old digit count is used so the removal loop clears every old Image.
                int iSize = iNumber.ToString().Length;
                int n;
                if (iNumber.ToString().Length != Value.ToString().Length)
                {
                    // The new Images take the old ones' visibility, so a hidden number stays hidden.
                    Visibility shown = imgDigits[0].Visibility;
					for (n = 0; n < iSize; n += 1)
                    {

                        Layer.Children.Remove(imgDigits[n]);
                    }

                    iNumber = Value;
                    iSize = iNumber.ToString().Length;

                    imgDigits = new Image[iSize];
                    rectArray = new RectangleGeometry[iSize];

					for (n = 0; n < iSize; n += 1)
                    {
                        imgDigits[n] = new Image();
                        imgDigits[n].Source = bmpNumberFont;
                        Layer.Children.Add(imgDigits[n]);
                        Res.SetPos(imgDigits[n], 0, 0);
                        imgDigits[n].Visibility = shown;

                    }
                }

                iNumber = Value;


                int newXLoc;
                // Example: xLoc 700, right-aligned 407. newXLoc = 655, so the slots start at 655,
                // 670 and 685.
                if (bRightAligned)
                    newXLoc = xLoc - 15 * iSize;
                else
                    newXLoc = xLoc;

				for (n = 0; n < iSize; n += 1)
                {
                    rectArray[n] = new RectangleGeometry();
                    rectArray[n].Rect = new Rect(nthdigit(iNumber, iSize - n) * 35, 0, 35, 30);
                    imgDigits[n].Clip = rectArray[n];
                    Res.SetPos(imgDigits[n], newXLoc - nthdigit(iNumber, iSize - n) * 35 + n * 15, yLoc);

                }

            }
           
        }

        public void Position(int x, int y)
        {
            // The new place is kept so that AlterNumber draws there too.
            xLoc = x;
            yLoc = y;
            if (bRightAligned == true)
                x = xLoc-15*imgDigits.Length;

			for (int i = 0; i < imgDigits.Length; i += 1)
            {
                Res.SetPos(imgDigits[i], x - nthdigit(iNumber, imgDigits.Length - i) * 35 + i * 15, y);
            }
        }

        /// <summary>
        /// Returns the n-th decimal digit counting from the right, starting at 1, by dividing by
        /// ten n - 1 times. nthdigit(407, 2) gives 40 % 10 = 0. An n larger than the digit count
        /// gives 0.
        /// </summary>
        int nthdigit(int x, int n)
        {
            while (n > 1)
            {
                x /= 10;
                n--;
            }
            return x % 10;
        }

        /// <summary>
        /// IsVisible: Sets if this number is visible or not.
        /// </summary>
        /// <param name="Visible">Boolean</param>
        public void IsVisible(bool Visible)
        {
            int i;
            if (Visible == false)
            {
				for (i = 0; i < imgDigits.Length; i += 1)
                    imgDigits[i].Visibility = Visibility.Collapsed;
            }
            else
            {
				for (i = 0; i < imgDigits.Length; i += 1)
                    imgDigits[i].Visibility = Visibility.Visible;
            }
        }
    }
}
