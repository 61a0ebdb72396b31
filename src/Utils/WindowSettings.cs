/*
 * Immutable pair of an optional view size and a background opacity; null means the value is
 * unknown.
 */
using System.Windows;

namespace EkgViivain.Utils
{
   public class WindowSettings
   {
      public WindowSettings(Size? size, double? opacity)
      {
         this.Size = size;
         this.Opacity = opacity;
      }

      public Size? Size { get; }
      public double? Opacity { get; }
   }
}
