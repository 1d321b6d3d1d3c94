/*
 * Draws a string from a bitmap font strip in which each letter A–Z has a 35 by 30 cell, laid out
 * left to right. Each character gets its own Image showing the whole strip, clipped to that
 * letter's cell and shifted left by the cell's offset so the cell lands in the character's slot.
 * Slots advance 30 pixels. Non-letters get a collapsed Image and so leave a gap. AlterText reuses
 * the Images when the length is unchanged and otherwise removes and recreates them on the same
 * canvas.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Windows.Controls;
using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
    public class TextDisplay
    {
        BitmapImage bmpFont;

        int xLoc;
        int yLoc;
        bool bRightAligned;
        string strText;

        Image[] imgCharacters;
        RectangleGeometry[] rectArray;

        Canvas Layer;

        public TextDisplay(Canvas layer, BitmapImage Font, string Text, int x, int y, bool RightAligned, bool EnableSpacingTweak)
        {
            bmpFont = Font;
            xLoc = x;
            yLoc = y;
            bRightAligned = RightAligned;
            strText = Text;
            Layer = layer;

            int iMod = 0;
            int iSize = strText.Length;

            imgCharacters = new Image[iSize];
            rectArray = new RectangleGeometry[iSize];

			for (int i = 0; i < iSize; i += 1)
            {
                imgCharacters[i] = new Image();
                imgCharacters[i].Source = bmpFont;
                Layer.Children.Add(imgCharacters[i]);
                Res.SetPos(imgCharacters[i], 0, 0);
                imgCharacters[i].Visibility = Visibility.Visible;

                if (strText[i] == 'I')
                    iMod += 6;

                if (CheckCharacterIsALetter(strText[i]))
                {
                    rectArray[i] = new RectangleGeometry();
                    // The clip is in image coordinates. For 'C' (index 2) it covers x 70 to 105 of
                    // the strip.
                    rectArray[i].Rect = new Rect(GetLetterIndex(strText[i]) * 35, 0, 35, 30);
                    imgCharacters[i].Clip = rectArray[i];

                    // Example: x = 370, 'C' at i = 1, iMod 0. Left = 370 - 70 + 30 = 330, so strip
                    // x 70 appears at 400, exactly x plus one 30-px slot.
                    Res.SetPos(imgCharacters[i], x - GetLetterIndex(strText[i]) * 35 + i * 30+iMod, y);

                    if (strText[i] == 'I')
                        iMod -= 4;
                }
                else
                {
                    
                    imgCharacters[i].Visibility = Visibility.Collapsed;
                }

                if (EnableSpacingTweak == true)
                {

                } 
                
            }
        }

        public void AlterText(string Text)
        {
            if (strText != Text)
            {
                // iSize starts at the old length, so the removal loop below clears every old
                // Image.
                int iSize = strText.Length;
                int n;
                if (strText.Length != Text.Length)
                {
					for (n = 0; n < iSize; n += 1)
                    {
                        Layer.Children.Remove(imgCharacters[n]);
                    }

                    strText = Text;
                    iSize = strText.Length;

                    imgCharacters = new Image[iSize];
                    rectArray = new RectangleGeometry[iSize];

					for (n = 0; n < iSize; n += 1)
                    {
                        imgCharacters[n] = new Image();
                        imgCharacters[n].Source = bmpFont;
                        Layer.Children.Add(imgCharacters[n]);
                        Res.SetPos(imgCharacters[n], 0, 0);
                        imgCharacters[n].Visibility = Visibility.Visible;
                    }
                }

                // Placement here uses only the 30-pixel advance; the constructor's 'I' offsets are
                // not applied.
                strText = Text;

				for (n = 0; n < iSize; n += 1)
                {
                    if (CheckCharacterIsALetter(strText[n]))
                    {
                        rectArray[n] = new RectangleGeometry();
                        rectArray[n].Rect = new Rect(GetLetterIndex(strText[n]) * 35, 0, 35, 30);
                        imgCharacters[n].Clip = rectArray[n];
                        Res.SetPos(imgCharacters[n], xLoc - GetLetterIndex(strText[n]) * 35 + n * 30, yLoc);
                        // Visibility is set again because an earlier non-letter in this slot may
                        // have collapsed the Image.
                        imgCharacters[n].Visibility = Visibility.Visible;
                    }
                    else
                    {
                       
                        imgCharacters[n].Visibility = Visibility.Collapsed;
                    }
                    
                }
            }

        }

        /// <summary>
        /// Position: kind of obsolete, was used to set the position on the screen.
        ///                  Should not be used anymore, as we have moved to the concept of
        ///                  multiple layers instead. Leaving it here for legacy reasons.
        /// </summary>
        /// <param name="x">x Position</param>
        /// <param name="y">y position</param>
        void Position(int x, int y)
        {
			for (int i = 0; i < imgCharacters.Length; i += 1)
            {
                Res.SetPos(imgCharacters[i], x - GetLetterIndex(strText[i]) * 35, y);
            }
        }

        /// <summary>
        /// IsVisible: Sets if this text block is visible or not.
        /// </summary>
        /// <param name="Visible">Boolean</param>
        public void IsVisible(bool Visible)
        {
            int i;
            if (Visible == false)
            {
				for (i = 0; i < imgCharacters.Length; i += 1)
                    imgCharacters[i].Visibility = Visibility.Collapsed;
            }
            else
            {

				for (i = 0; i < imgCharacters.Length; i += 1)
                {
                    // Showing the text leaves non-letter slots collapsed.
                    if(CheckCharacterIsALetter(strText[i]))
                        imgCharacters[i].Visibility = Visibility.Visible;
                }                   
            }
        }

        bool CheckCharacterIsALetter(char Letter)
        {
            
            // char is unsigned, so anything below 'A' wraps to a large value and fails the < 26
            // test. Example: 'b' becomes 'B' and then 1.
            Letter = char.ToUpper(Letter);
            Letter = (char)(Letter - 'A');

            if (Letter >= 0 && Letter < 26)
            {
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Non-letters map to 0, the same index as 'A'.
        /// </summary>
        int GetLetterIndex(char Letter)
        {
            
            Letter = char.ToUpper(Letter);
            Letter = (char)(Letter - 'A');

            if (Letter >= 0 && Letter < 26)
            {
                return Letter;
            }
            else
                return 0;
        }


            public override string ToString()
            {
                // Returns the text currently displayed.
                return strText;
            }
    }
}
