/*
 * Draws multi-line text inside a destination rectangle with a chosen horizontal and vertical
 * alignment. DrawText splits the text at '\n' and stores an integer position for each line in a
 * TextToDraw record. It first sets x for the horizontal alignment, with y placed as if
 * top-aligned, then overwrites y for center or bottom. Finally it issues one
 * SpriteBatch.DrawString per line, so the batch must already be between Begin and End. Text is
 * neither wrapped nor clipped to the rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectX
{
    public enum TextHorizontalAlignment
    {
        Left,
        Right,
        Center
    }

    public enum TextVerticalAlignment
    {
        Top,
        Bottom,
        Center
    }

    public class TextDrawer
    {
        public static string[] TextToLines(string text)
        {
            return text.Split('\n');
        }

        public static string[] TextToWords(string text)
        {
            // Splits at single spaces only, so consecutive spaces yield empty entries.
            return text.Split(' ');
        }

        public static void DrawText(SpriteBatch batch, SpriteFont font, string text, Rectangle dest, TextHorizontalAlignment horizontal, TextVerticalAlignment vertical, Color color)
        {
            // Empty text draws nothing, and a null font also returns before any measuring.
            if (text == "")
                return;

            if (font == null)
                return;

            string[] lines = TextToLines(text);
            TextToDraw[] printdata = new TextToDraw[lines.Length];

            // Calc horizontal alignment.
            if (horizontal == TextHorizontalAlignment.Left)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    printdata[i] = new TextToDraw();
                    printdata[i].x = dest.X;
                    // This is the top-aligned y, which stays in place when vertical is Top.
                    printdata[i].y = dest.Y + i * font.LineSpacing;
                    printdata[i].text = lines[i];
                    printdata[i].color = color;
                }
            }
            else if (horizontal == TextHorizontalAlignment.Center)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    Vector2 size = font.MeasureString(lines[i]);
                    printdata[i] = new TextToDraw();
                    printdata[i].x = dest.X + dest.Width / 2 - (int)(size.X / 2);
                    printdata[i].y = dest.Y + i * font.LineSpacing;
                    printdata[i].text = lines[i];
                    printdata[i].color = color;
                }
            }
            else if (horizontal == TextHorizontalAlignment.Right)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    Vector2 size = font.MeasureString(lines[i]);
                    printdata[i] = new TextToDraw();
                    // The line's measured width is subtracted from the right edge, so each line
                    // ends flush with dest.Right.
                    printdata[i].x = dest.Right - (int)size.X;
                    printdata[i].y = dest.Y + i * font.LineSpacing;
                    printdata[i].text = lines[i];
                    printdata[i].color = color;
                }
            }


            // Calc vertical alignment.
            if (vertical == TextVerticalAlignment.Center)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    // The whole block is centered. For example, dest Y 0, Height 100, 3 lines at
                    // spacing 20 give 50-30 = 20, then 20, 40 and 60, so the block spans 20 to 80.
                    printdata[i].y = dest.Y + dest.Height / 2 - lines.Length * font.LineSpacing / 2 + i * font.LineSpacing;
                }
            }
            else if (vertical == TextVerticalAlignment.Bottom)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    // The last line ends at dest.Bottom. For example, Bottom 100, 3 lines at
                    // spacing 20 give 40, 60 and 80.
                    printdata[i].y = dest.Bottom - (lines.Length - i) * font.LineSpacing;
                }
            }


            for (int i = 0; i < printdata.Length; i++)
            {
                batch.DrawString(font, printdata[i].text, new Vector2(printdata[i].x, printdata[i].y), printdata[i].color);
            }
        }


        /// <summary>
        /// Per-line text, pixel position and color, carried from the layout passes to the drawing
        /// loop.
        /// </summary>
        private struct TextToDraw
        {
            public string text;
            public int x;
            public int y;
            public Color color;
        }
    }
}
