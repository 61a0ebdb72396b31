/*
 * Main creates and runs an App. On startup it reads the saved window settings from the current
 * user's registry branch, builds the ruler window with evaluation marked as ongoing, and shows it.
 * On exit the window's current size and opacity are written back through the same storage, so the
 * window and storage created at startup must exist by then.
 */
using EkgViivain.Properties;
using EkgViivain.Utils;
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace EkgViivain
{
   public class App : Application
   {
      private static readonly string RegRoot = "SampleWorks\\EKG-Viivain";

      private SettingsStorage Storage { get; set; }
      private WindowBase Window { get; set; }

      protected override void OnStartup(StartupEventArgs args)
      {
         base.OnStartup(args);

         this.Storage = new SettingsStorage(RegRoot);

         var isEvaluationOngoing = true;

         var settings = this.Storage.ReadSettings();

         this.Window = new RulerWindow(settings, isEvaluationOngoing);

         this.Window.Show();
      }

      protected override void OnExit(ExitEventArgs args)
      {
         var settings = this.Window.Settings;

         this.Storage.SaveSettings(settings);

         base.OnExit(args);
      }

      private static string GetExecutableName()
      {
         string executableName = null;

         try
         {
            executableName = Path.GetFileName(Assembly.GetEntryAssembly().Location);
         }
         catch (Exception)
         {
            // Don't want possible tampering with the executable name to hurt us
         }

         // Returns an empty string when the entry assembly's location cannot be read.
         return executableName ?? String.Empty;
      }

      [STAThread]
      public static void Main()
      {
         var app = new App();

         app.Run();
      }
   }
}
