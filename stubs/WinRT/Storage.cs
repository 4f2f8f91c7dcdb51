// Stand-in for the Windows Runtime's Windows.Storage, which exists only on Windows: settings
// live in memory, and a StorageFolder is a real directory.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum ApplicationDataCreateDisposition
    {
        Always
    }

    public enum CreationCollisionOption
    {
        ReplaceExisting
    }

    public enum FileAccessMode
    {
        ReadWrite
    }

    public enum StorageDeleteOption
    {
        PermanentDelete
    }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public ApplicationDataContainer LocalSettings { get; } = new ApplicationDataContainer();
    }

    public sealed class ApplicationDataContainer
    {
        private readonly ConcurrentDictionary<string, ApplicationDataContainer> containers =
            new ConcurrentDictionary<string, ApplicationDataContainer>();

        public ApplicationDataContainerSettings Values { get; } = new ApplicationDataContainerSettings();

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            return containers.GetOrAdd(name, key => new ApplicationDataContainer());
        }
    }

    public sealed class ApplicationDataContainerSettings
    {
        private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// null for a key that holds no value.
        /// </summary>
        public object this[string key]
        {
            get { return values.TryGetValue(key, out object value) ? value : null; }
            set { values[key] = value; }
        }
    }

    public sealed class StorageFolder
    {
        private readonly string path;

        private StorageFolder(string path)
        {
            this.path = path;
        }

        public static Task<StorageFolder> GetFolderFromPathAsync(string path)
        {
            if (!Directory.Exists(path))
            {
                throw new FileNotFoundException("No such folder.", path);
            }
            return Task.FromResult(new StorageFolder(path));
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string filePath = Path.Combine(path, desiredName);
            File.Create(filePath).Dispose();
            return Task.FromResult(new StorageFile(filePath));
        }
    }

    public sealed class StorageFile
    {
        private readonly string path;

        internal StorageFile(string path)
        {
            this.path = path;
        }

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            Stream stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite);
            return Task.FromResult<IRandomAccessStream>(new StreamAdapter(stream));
        }

        public Task DeleteAsync(StorageDeleteOption option)
        {
            // Deleting a file that no longer exists does nothing here. On Windows, DeleteAsync
            // fails with FileNotFoundException.
            File.Delete(path);
            return Task.CompletedTask;
        }
    }
}
