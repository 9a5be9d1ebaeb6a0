/*
 * Lowers the alpha of bitmap pixels by a fixed amount, either in place or on a copy. Results are
 * clamped at zero, and fully transparent pixels are left untouched.
 */
using System.Drawing;

namespace Digitizer_Tool
{
    public class alpha
    {
        public alpha()
        {
        }

        /// <summary>
        /// Clamps negatives to 0: A=100 with alpha 150 gives -50 and so 0, while A=200 with alpha
        /// 50 gives 150.
        /// </summary>
        private static int min(int val)
        {
            if (val >= 0)
                return val;
            else return 0;
        }

        public static void setAlpha(Bitmap bmp, int alpha)
        {
            Color c;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                {
                    c = bmp.GetPixel(x, y);
                    if (c.A > 0)
                        bmp.SetPixel(x, y, Color.FromArgb(min(c.A - alpha), c.R, c.G, c.B));
                }
           
        }



        public static Bitmap returnAlpha(Bitmap bmp, int alpha)
        {
            Color c;
            // Reads from the source and writes to this copy, so the caller's bitmap is left
            // unchanged.
            Bitmap newbmp = new Bitmap(bmp);
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                {
                    c = bmp.GetPixel(x, y);
                    if (c.A > 0)
                        newbmp.SetPixel(x, y, Color.FromArgb(min(c.A - alpha), c.R, c.G, c.B));
                }
            return newbmp;
        }

    }


}
