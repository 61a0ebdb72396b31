/*
 * Tests that SettingsStorage stores window size and opacity in the current user's registry and
 * reads them back. They also check that a missing or unparsable value reads as null. xunit runs
 * each test on a fresh instance and calls Dispose afterwards.
 */
using EkgViivain.Utils;
using Microsoft.Win32;
using System;
using System.Windows;
using Xunit;

namespace EkgViivain.Tests
{
   public class SettingsStorageTests : IDisposable
   {
      /// <summary>
      /// Each test keeps its values under a root of its own, so runs never share them.
      /// </summary>
      private string RegistryRoot { get; } = "EkgViivainTests" + Guid.NewGuid().ToString("N");

      public void Dispose()
      {
         // Passing false lets cleanup succeed when a test never created the key.
         Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\" + this.RegistryRoot, false);
      }

      [Fact]
      public void SavedSettingsReadBackExactly()
      {
         // Both dimensions are long fractions, so any rounding in storage would fail the exact
         // comparison.
         var size = new Size(2000.25, 2000.25 * 671 / 1345);

         new SettingsStorage(this.RegistryRoot).SaveSettings(new WindowSettings(size, 0.3));

         // A second instance proves the values come back from the registry, not from object state.
         var settings = new SettingsStorage(this.RegistryRoot).ReadSettings();

         Assert.Equal(size, settings.Size);
         Assert.Equal(0.3, settings.Opacity);
      }

      [Fact]
      public void MissingOrUnparsableValuesReadAsNull()
      {
         var storage = new SettingsStorage(this.RegistryRoot);
         var registry = new UserSoftwareRegistry();

         var empty = storage.ReadSettings();

         Assert.Null(empty.Size);
         Assert.Null(empty.Opacity);

         // Width without Height leaves Size null, while Opacity still parses on its own.
         registry.SetValue(this.RegistryRoot, "Width", "800");
         registry.SetValue(this.RegistryRoot, "Opacity", "0.5");

         var noHeight = storage.ReadSettings();

         Assert.Null(noHeight.Size);
         Assert.Equal(0.5, noHeight.Opacity);

         // Even with Width present, an unparsable Height voids Size.
         registry.SetValue(this.RegistryRoot, "Height", "tall");
         registry.SetValue(this.RegistryRoot, "Opacity", "clear");

         var unparsable = storage.ReadSettings();

         Assert.Null(unparsable.Size);
         Assert.Null(unparsable.Opacity);
      }
   }
}
