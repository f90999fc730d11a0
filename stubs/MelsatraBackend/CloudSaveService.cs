/*
 * Stands in for the maker's cloud-save backend client. Nothing leaves the machine: an upload keeps
 * the save in the file cloud_save.dat in Application.persistentDataPath (the last upload wins) and
 * answers at once.
 */
using System;
using System.IO;
using UnityEngine;

namespace MelsatraBackend
{
    public class CloudSaveService
    {
        public static CloudSaveService Instance { get; } = new CloudSaveService();

        public static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "cloud_save.dat"); }
        }

        public void Upload(byte[] save, Action<bool> uploaded)
        {
            File.WriteAllBytes(FilePath, save);
            uploaded(true);
        }
    }
}
