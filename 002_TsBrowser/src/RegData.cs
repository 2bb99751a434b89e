namespace TsBrowser {
    using System;
    public class RegData
    {
        public static int JavaRegGet()
        {
            // Zone 3 is the Internet zone; value 1400 holds its scripting permission.
            String ZonesDir = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
            String ZonesGuid = @"1400";
            Microsoft.Win32.RegistryKey key;
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZonesDir);
                // A missing key or value leaves key or o null, so the NullReferenceException
                // handler returns -1; a non-numeric value throws FormatException, which is not
                // caught here.
                Object o = key.GetValue(ZonesGuid);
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
            String ZonesDir = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
            String ZonesGuid = @"1400";
            Microsoft.Win32.RegistryKey key;
            try
            {
                // Opened writable; if the key is absent OpenSubKey returns null and the empty
                // catch swallows the failure, so callers get no signal.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZonesDir, true);
                // Stored as a DWord so the value reads back as an integer through ToString and
                // Int32.Parse in JavaRegGet.
                key.SetValue(ZonesGuid, loc, Microsoft.Win32.RegistryValueKind.DWord);
                key.Close();
            }
            catch
            {
            }
        }


        // Gets The Current Session Merging Value
        public static int SessionRegGet()
        {
            String ZonesDir = @"Software\Microsoft\Internet Explorer\Main";
            String ZonesGuid = @"SessionMerging";
            Microsoft.Win32.RegistryKey key;
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZonesDir);
                Object o = key.GetValue(ZonesGuid);
                key.Close();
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
            String ZonesDir = @"Software\Microsoft\Internet Explorer\Main";
            // Both FrameMerging and SessionMerging receive the same value, but SessionRegGet reads
            // only SessionMerging.
            String ZonesGuid = @"FrameMerging";
            String ZonesGuid1 = @"SessionMerging";
            Microsoft.Win32.RegistryKey key;
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZonesDir, true);
                key.SetValue(ZonesGuid, loc, Microsoft.Win32.RegistryValueKind.DWord);
                key.Close();
            }
            catch
            {
            }

            // Separate try so SessionMerging is still written when the FrameMerging write fails.
            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ZonesDir, true);
                key.SetValue(ZonesGuid1, loc, Microsoft.Win32.RegistryValueKind.DWord);
                key.Close();
            }
            catch
            {
            }

        }

    }

}
