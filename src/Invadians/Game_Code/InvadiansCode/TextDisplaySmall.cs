/*
 * Draws a string with a smaller font strip, using the same clip-and-shift method as TextDisplay.
 * Each letter A–Z has a 12 by 13 cell and slots advance 9 pixels. The constructor also applies
 * fixed spacing changes for 'I' and, when EnableSpacingTweak is true, per-letter kerning that
 * pulls later characters closer together. AlterText reuses the Images when the length is unchanged
 * and otherwise rebuilds them, and it places characters with the plain 9-pixel advance only.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Windows.Controls;
using MELTAREX.MELTAREX_Engine;

namespace Invadians.Game_Code.InvadiansCode
{
    public class TextDisplaySmall
    {
        BitmapImage bmpFont;

        int xLoc;
        int yLoc;
        bool bRightAligned;
        string strText;

        Image[] imgCharacters;
        RectangleGeometry[] rectArray;

        Canvas Layer;

        public TextDisplaySmall(Canvas layer, BitmapImage Font, string Text, int x, int y, bool RightAligned, bool EnableSpacingTweak)
        {
            bmpFont = Font;
            xLoc = x;
            yLoc = y;
            bRightAligned = RightAligned;
            strText = Text;
            Layer = layer;

            // Running horizontal offset. It changes before placement for 'I' and after placement
            // for the tweaked letters, so a tweak moves only the characters that follow.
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

                // Each uppercase 'I' moves itself and everything after it 2 px left.
                if (strText[i] == 'I')
                    iMod -= 2;

                if (CheckCharacterIsALetter(strText[i]))
                {
                    rectArray[i] = new RectangleGeometry();
                    // For letter index k the clip covers strip x 12k to 12k + 12.
                    rectArray[i].Rect = new Rect(GetLetterIndex(strText[i]) * 12, 0, 12, 13);
                    imgCharacters[i].Clip = rectArray[i];

                    // Shifting left by 12k puts the clipped cell at x + 9i + iMod. For 'C' at i =
                    // 0 with x = 100, Left is 76 and the glyph shows at 100.
                    Res.SetPos(imgCharacters[i], x - GetLetterIndex(strText[i]) * 12 + i * 9 + iMod, y);
                }
                else
                {
                    
                    imgCharacters[i].Visibility = Visibility.Collapsed;
                }

                if (EnableSpacingTweak == true)
                {
                    if (strText[i] == 'Q')
                        iMod += 1;
                    else if (strText[i] == 'U')
                        iMod -= 2;
                    else if (strText[i] == 'I')
                        iMod -= 2;
                    else if (strText[i] == 'T')
                        iMod -= 2;
                    else if (strText[i] == 'S')
                        iMod -= 1;
                    else if (strText[i] == 'C')
                        iMod -= 1;
                    else if (strText[i] == 'H')
                        iMod -= 1;
                    else if (strText[i] == 'E')
                        iMod -= 1;
                    else if (strText[i] == 'L')
                        iMod -= 1;
                    else if (strText[i] == 'R')
                        iMod -= 1;
                }
                
            }
        }

        public void AlterText(string Text)
        {
            if (strText != Text)
            {
                // iSize starts at the old length, so the removal loop clears every old Image.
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

                strText = Text;

				for (n = 0; n < iSize; n += 1)
                {
                    if (CheckCharacterIsALetter(strText[n]))
                    {
                        rectArray[n] = new RectangleGeometry();
                        rectArray[n].Rect = new Rect(GetLetterIndex(strText[n]) * 12, 0, 12, 13);
                        imgCharacters[n].Clip = rectArray[n];
                        // Only the plain 9-pixel advance is used here; neither the 'I' offset nor
                        // the kerning is applied.
                        Res.SetPos(imgCharacters[n], xLoc - GetLetterIndex(strText[n]) * 12 + n * 9, yLoc);
                        imgCharacters[n].Visibility = Visibility.Visible;
                    }
                    else
                    {
                       
                        // Non-letters keep their slot but stay hidden.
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
                Res.SetPos(imgCharacters[i], x - GetLetterIndex(strText[i]) * 12, y);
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
            
            // Subtracting 'A' from an unsigned char sends anything below 'A' to a large value,
            // which fails the < 26 test.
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
        /// Non-letters map to index 0, the same as 'A'.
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
                return strText;
            }
    }

    
}
