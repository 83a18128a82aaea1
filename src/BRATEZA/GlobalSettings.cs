using System;
using Microsoft.Win32;

namespace BRATEZA.GlobalSettings
{
    /// <summary>
    /// Folders whose paths the registry holds under SOFTWARE\Ixdalin\RPS\Folders. Each value is
    /// named like its member without the leading 'e'.
    /// </summary>
    public enum FolderType
    {
        eCloudSettings,
        eDatabase
    }

    /// <summary>
    /// Settings shared by the whole application.
    /// </summary>
    public class CGlobalSettings
    {
        private const short sm_iMaxSecurityLevel = 5;

        /// <summary>
        /// Get the path of a folder from the registry.
        /// </summary>
        public static string GetFolderValue(FolderType eFolderType)
        {
            RegistryKey oFolders = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Folders\\");
            return oFolders.GetValue(eFolderType.ToString().Substring(1)).ToString();
        }

        /// <summary>
        /// Get the highest security level an operator can have.
        /// </summary>
        public static short GetMaxSecurityLevel()
        {
            return sm_iMaxSecurityLevel;
        }
    }

    /// <summary>
    /// Small helpers used across the application.
    /// </summary>
    public class CUtility
    {
        /// <summary>
        /// Get a new GUID as a string.
        /// </summary>
        public static string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
