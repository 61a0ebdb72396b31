/*
 * Copies a screen rectangle into a new bitmap of the same size; the caller receives and disposes
 * the bitmap.
 */
using System.Drawing;

namespace EkgViivain.Utils
{
   public class ScreenCapture
   {
      public Bitmap Capture(Rectangle bounds)
      {
         var bitmap = new Bitmap(bounds.Width, bounds.Height);

         using (var graphics = Graphics.FromImage(bitmap))
         {
            graphics.CopyFromScreen(new Point(bounds.X, bounds.Y), Point.Empty, bounds.Size);
         }

         return bitmap;
      }
   }
}
