/*
 * Persists window size and opacity as strings under a per-user software registry path given at
 * construction. Each double is written with round-trip formatting in the invariant culture and
 * parsed back the same way, so the stored text does not depend on the current locale. A value that
 * is absent or cannot be parsed reads back as null. A size is restored only when both width and
 * height are present.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Windows;

namespace EkgViivain.Utils
{
   public class SettingsStorage
   {
      private static readonly string RegKeyWidth = "Width";
      private static readonly string RegKeyHeight = "Height";
      private static readonly string RegKeyOpacity = "Opacity";

      public SettingsStorage(string registryRoot)
      {
         this.RegistryRoot = registryRoot;
      }

      private string RegistryRoot { get; }

      /// <summary>
      /// A null size or opacity leaves the previously stored value untouched.
      /// </summary>
      public void SaveSettings(WindowSettings settings)
      {
         if (settings.Size != null)
         {
            this.WriteDoubleValue(RegKeyWidth, settings.Size.Value.Width);
         }

         if (settings.Size != null)
         {
            this.WriteDoubleValue(RegKeyHeight, settings.Size.Value.Height);
         }

         if (settings.Opacity != null)
         {
            this.WriteDoubleValue(RegKeyOpacity, settings.Opacity.Value);
         }
      }

      public WindowSettings ReadSettings()
      {
         var width = this.ReadDoubleValue(RegKeyWidth);
         var height = this.ReadDoubleValue(RegKeyHeight);
         // A stored width without a height yields no size at all.
         var size = ((width == null) || (height == null)) ? (Size?)null : new Size(width.Value, height.Value);

         var opacity = this.ReadDoubleValue(RegKeyOpacity);

         return new WindowSettings(size, opacity);
      }

      private void WriteDoubleValue(string key, double value)
      {
         var registry = new UserSoftwareRegistry();

         var s = this.ToString(value);

         registry.SetValue(this.RegistryRoot, key, s);
      }

      private double? ReadDoubleValue(string key)
      {
         var registry = new UserSoftwareRegistry();

         var s = registry.ReadValue(this.RegistryRoot, key) as string;

         return (s == null) ? null : this.FromString(s);
      }

      private string ToString(double value)
      {
         return value.ToString("R", CultureInfo.InvariantCulture);
      }

      private double? FromString(string value)
      {
         double? result = null;

         // Any parse failure becomes null rather than an exception.
         try
         {
            result = double.Parse(value, CultureInfo.InvariantCulture);
         }
         catch (Exception)
         {
         }

         return result;
      }
   }
}
