using System.IO;
using UnityEngine;

/// <summary>
/// Watches the add-on patch file. Its events come on another thread, so they only store whether
/// the file now passes GetBundle's test; AssetBundleMgr.UpdateDLCState acts on the main thread.
/// </summary>
public class FileWatcher : Singleton<FileWatcher>
{
    private FileSystemWatcher watcher;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void CreateFileWatcher()
    {
        string folder = Path.GetDirectoryName(Data.PatchPath);
        Directory.CreateDirectory(folder);
        watcher?.Dispose();
        watcher = new FileSystemWatcher(folder, Path.GetFileName(Data.PatchPath));
        watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size;
        watcher.Created += OnChanged;
        watcher.Changed += OnChanged;
        watcher.Deleted += OnChanged;
        watcher.Renamed += OnChanged;
        watcher.EnableRaisingEvents = true;
    }

    private void OnChanged(object sender, FileSystemEventArgs e)
    {
        FileInfo file = new FileInfo(Data.PatchPath);
        Data.DLCStatusChange = file.Exists && file.Length == Data.PatchSize;
    }

    private void OnDestroy()
    {
        watcher?.Dispose();
    }
}
