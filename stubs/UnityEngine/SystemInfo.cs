// Stand-in for UnityEngine.SystemInfo, the device facts Unity reads from the hardware and the OS. What it
// does: the values come from this machine as .NET sees it: operatingSystem is the OS's description with
// "64bit" when it is (as Unity words it, e.g. "Debian GNU/Linux 12 (bookworm) 64bit"), deviceModel the
// machine's name, and deviceUniqueIdentifier a SHA-1 hex string (the form Unity gives on desktops) of
// the machine's id (/etc/machine-id, else dbus's, else the machine's name) and the full path of
// persistentDataPath, so it stays the same for one data folder on one machine and differs between data
// folders, as the stand-in treats each data folder as a device.
// Left out: the rest of SystemInfo (graphics, memory, processor, battery, supports*).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static readonly Lazy<string> machineId = new Lazy<string>(ReadMachineId);

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : " 32bit"); }
        }

        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(machineId.Value + "\n" + Application.persistentDataPath));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        private static string ReadMachineId()
        {
            foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                try
                {
                    if (File.Exists(path))
                    {
                        var id = File.ReadAllText(path).Trim();
                        if (id.Length > 0) return id;
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return Environment.MachineName;
        }
    }
}
