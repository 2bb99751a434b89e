/*
 * Reads and writes per-user DWORD values in the Internet Explorer registry settings. One get/set
 * pair handles value 1400 under zone 3, and the other handles the merging flags under the Main
 * key. Getters return the stored number, or -1 when the key or value is absent; setters write a
 * DWORD and silently ignore any failure.
 */
namespace TsBrowser {
    using System;
    public class RegData
    {
        public static int JavaRegGet()
        {
            String KeyPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
            String ValueName = @"1400";
            Microsoft.Win32.RegistryKey key;
            try
            {
                // OpenSubKey returns null for a missing key and GetValue returns null for a
                // missing value; either makes the next dereference throw NullReferenceException,
                // which maps to -1, while parse errors are not caught here.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath);
                Object o = key.GetValue(ValueName);
                key.Close();
                int loc = Int32.Parse(o.ToString());
                return loc;
            }
            catch (System.NullReferenceException)
            {
                return -1;
            }
        }

        public static void JavaRegSet(int loc)
        {
            String KeyPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
            String ValueName = @"1400";
            Microsoft.Win32.RegistryKey key;
            try
            {
                // Opened writable; if the key is absent it is null, the resulting exception is
                // swallowed, and nothing is created.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath, true);
                key.SetValue(ValueName, loc, Microsoft.Win32.RegistryValueKind.DWord);
                key.Close();
            }
            catch
            {
            }
        }


        // Gets The Current Session Merging Value
        public static int SessionRegGet()
        {
            String KeyPath = @"Software\Microsoft\Internet Explorer\Main";
            String ValueName = @"SessionMerging";
            Microsoft.Win32.RegistryKey key;
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath);
                Object o = key.GetValue(ValueName);
                key.Close();
                // The value goes through its string form, so a stored DWORD of 1 reads back as 1.
                int loc = Int32.Parse(o.ToString());
                return loc;
            }
            catch (System.NullReferenceException)
            {
                return -1;
            }
        }

        // Sets a registry value to let it whether it launches a new session or a new window
        public static void SessionRegSet(int loc)
        {
            String KeyPath = @"Software\Microsoft\Internet Explorer\Main";
            String ValueName = @"FrameMerging";
            String ValueName1 = @"SessionMerging";
            Microsoft.Win32.RegistryKey key;
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath, true);
                key.SetValue(ValueName, loc, Microsoft.Win32.RegistryValueKind.DWord);
                key.Close();
            }
            catch
            {
            }

            // A separate try block lets SessionMerging still be written when the FrameMerging
            // write fails; SessionRegGet reads only SessionMerging.
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath, true);
                key.SetValue(ValueName1, loc, Microsoft.Win32.RegistryValueKind.DWord);
                key.Close();
            }
            catch
            {
            }

        }

    }

}
