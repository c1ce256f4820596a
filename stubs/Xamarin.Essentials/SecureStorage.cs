// Stand-in for Xamarin.Essentials: FileSystem.AppDataDirectory and SecureStorage kept in a JSON file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("RALREVEL_DATA_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ralrevel");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// Values are kept unencrypted in a JSON file here, whereas Xamarin.Essentials encrypts them
    /// with the Android keystore.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object Gate = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Gate)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();
    }
}
