/*
 * Orientation of the ruler view; None when it has no size.
 */
namespace EkgViivain
{
   public enum Orientation
   {
      None,
      Horizontal,
      Vertical
   }
}
