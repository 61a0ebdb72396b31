using Microsoft.Win32;
using System;

namespace EkgViivain.Utils
{
   /// <summary>
   /// A simple registry key-value handler for the current user's software.
   /// </summary>
   public class UserSoftwareRegistry
   {
      /// <summary>
      /// Callers pass paths relative to SOFTWARE, so the same root always resolves under
      /// HKEY_CURRENT_USER\SOFTWARE.
      /// </summary>
      private static readonly string SoftwareKeyFormat = @"SOFTWARE\{0}";

      /// <summary>
      /// Checks whether or not the registry key for the current user under
      /// HKEY_CURRENT_USER\Software\Company[\Subkey] has a value that is the same as 'valueName'.
      /// </summary>
      /// <param name="softwareKey">This is the relative path to the software key.
      /// This should include the company name. For example, for HKEY_CURRENT_USER\Software\Company\Subkey,
      /// the value should be passed as 'Company\Subkey'.
      /// </param>
      /// <param name="valueName">The value to check against.</param>
      /// <returns>true if key exists and has value, else false.</returns>
      public bool ContainsValue(string softwareKey, string valueName)
      {
         object valueObject = null;

         try
         {
            var relativePath = string.Format(SoftwareKeyFormat, softwareKey);

            using (var key = Registry.CurrentUser.OpenSubKey(relativePath))
            {
               // A missing key gives null rather than an exception.
               valueObject = key?.GetValue(valueName);
            }
         }
         catch (Exception)
         {
         }

         // Returns false when the key is missing, the value is missing or the registry cannot be
         // read.
         return valueObject != null;
      }

      /// <summary>
      /// Read value from the registry key for the current user under
      /// HKEY_CURRENT_USER\Software\Company[\Subkey].
      /// </summary>
      /// <param name="softwareKey">This is the relative path to the software key.
      /// This should include the company name. For example, for HKEY_CURRENT_USER\Software\Company\Subkey,
      /// the value should be passed as 'Company\Subkey'.
      /// </param>
      /// <param name="key">The key under HKEY_CURRENT_USER\Software\Company[\Subkey].</param>
      /// <returns>Read value or null on error.</returns>
      public object ReadValue(string softwareKey, string key)
      {
         object value = null;

         try
         {
            var relativePath = string.Format(SoftwareKeyFormat, softwareKey);

            using (var regKey = Registry.CurrentUser.OpenSubKey(relativePath))
            {
               // Returns null when the key is missing, the value is missing or the read fails.
               // Callers cannot tell these cases apart.
               value = regKey?.GetValue(key);
            }
         }
         catch (Exception)
         {
         }

         return value;
      }

      /// <summary>
      /// Set value to the registry key for the current user under
      /// HKEY_CURRENT_USER\Software\Company[\Subkey].
      /// </summary>
      /// <param name="softwareKey">This is the relative path to the software key.
      /// This should include the company name. For example, for HKEY_CURRENT_USER\Software\Company\Subkey,
      /// the value should be passed as 'Company\Subkey'.
      /// </param>
      /// <param name="key">The key under HKEY_CURRENT_USER\Software\Company[\Subkey].</param>
      /// <param name="value">The value to be set.</param>
      /// <returns>true on success, else false.</returns>
      public bool SetValue(string softwareKey, string key, string value)
      {
         var success = false;

         try
         {
            var relativePath = string.Format(SoftwareKeyFormat, softwareKey);

            // The key is opened writable if it exists and is created otherwise. Any failure,
            // including denied access, makes this method return false.
            using (var regKey = Registry.CurrentUser.OpenSubKey(relativePath, RegistryKeyPermissionCheck.ReadWriteSubTree) ?? Registry.CurrentUser.CreateSubKey(relativePath))
            {
               // Values are always stored as strings, so readers must parse them back.
               regKey.SetValue(key, value, RegistryValueKind.String);

               success = true;
            }
         }
         catch (Exception)
         {
         }

         return success;
      }
   }
}
