// Stand-in for the online cloud save: one record for each account, a file under
// Application.persistentDataPath/cloud.
using System.IO;
using UnityEngine;

namespace OnlineServices
{
    public static class CloudSave
    {
        private static string RecordPath(string account)
        {
            return Path.Combine(Application.persistentDataPath, "cloud", account + ".json");
        }

        /// <summary>
        /// Null when the account has no record.
        /// </summary>
        public static string Read(string account)
        {
            return File.Exists(RecordPath(account)) ? File.ReadAllText(RecordPath(account)) : null;
        }

        public static void Write(string account, string record)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(RecordPath(account)));
            File.WriteAllText(RecordPath(account), record);
        }
    }
}
