/*
 * Keeps a local folder of bundle files in step with a server, using pipe-separated lists that map
 * each relative bundle name to a checksum, a hex size, a hex priority and a date string.
 * UabInfoList parses and saves one such list. DownloadUabs compares a stored version line with
 * InitializationSystem's resource version and, if they differ, starts a coroutine. The coroutine
 * fetches the base list once, loads the base and current lists and downloads the server list. It
 * then fetches each bundle whose checksum differs, saving the current list after every file. The
 * version file is written only after all downloads succeed, and IsDownloading and IsDone report
 * the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class UabInfo
{
    public string MD5 { get; set; }
    /// <summary>
    /// Stored in the list as hexadecimal; UabManager divides it by 1024 twice to add it to a
    /// megabyte total.
    /// </summary>
    public long Size { get; set; }
    public int Priority { get; set; }
    /// <summary>
    /// Kept as raw text and passed to HttpDownloader.Download when this bundle is fetched.
    /// </summary>
    public string DateTime { get; set; }
}

public class UabInfoList
{
    /// <summary>
    /// Set by InitializeFromFile or by a non-empty Save argument; InitializeFromText leaves it
    /// unchanged.
    /// </summary>
    private string _filePathName;
    private string _rootPath;

    public Dictionary<string, UabInfo> AllUabInfo { get; private set; }

    public UabInfoList()
    {
        AllUabInfo = new Dictionary<string, UabInfo>();
    }

    /// <summary>
    /// Entries are merged into the existing dictionary, not cleared first. A missing file adds
    /// nothing, but its path is still recorded so a later Save() creates it there.
    /// </summary>
    public void InitializeFromFile(string filePathName)
    {
        if (File.Exists(filePathName))
        {
            using (StreamReader sr = new StreamReader(filePathName))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    _ParseLine(line);
                }
            }
        }

        _filePathName = filePathName;
        _rootPath = Path.GetDirectoryName(_filePathName);
    }

    public void InitializeFromText(string text, string rootPath)
    {
        using (StringReader sr = new StringReader(text))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                _ParseLine(line);
            }
        }

        _rootPath = rootPath;
    }

    /// <summary>
    /// Lines with fewer than five fields are skipped and extra fields are ignored.
    /// "a/b|x|1a2b|64|d" yields Size 6699 and Priority 100. Invalid hex throws from Convert, and a
    /// repeated key keeps the last line.
    /// </summary>
    private void _ParseLine(string line)
    {
        string[] fields = line.Split('|');
        if (fields.Length >= 5)
        {
            UabInfo uabInfo = new UabInfo();
            uabInfo.MD5 = fields[1];
            uabInfo.Size = Convert.ToInt64(fields[2], 16);
            uabInfo.Priority = Convert.ToInt32(fields[3], 16);
            uabInfo.DateTime = fields[4];

            AllUabInfo[fields[0]] = uabInfo;
        }
    }

    public void SetUabInfo(string pathName, UabInfo uabInfo)
    {
        AllUabInfo[pathName] = uabInfo;
    }

    /// <summary>
    /// An empty argument reuses the path from InitializeFromFile. Entries are written sorted by
    /// key, so the file content does not depend on dictionary order.
    /// </summary>
    public void Save(string filePath = "")
    {
        if (filePath.Length > 0)
        {
            _filePathName = filePath;
        }

        string path = Path.GetDirectoryName(_filePathName);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        using (StreamWriter sw = new StreamWriter(_filePathName))
        {
            List<KeyValuePair<string, UabInfo>> sortedList = new List<KeyValuePair<string, UabInfo>>();
            foreach (KeyValuePair<string, UabInfo> pair in AllUabInfo)
            {
                sortedList.Add(pair);
            }
            sortedList.Sort((firstPair, nextPair) =>
            {
                return firstPair.Key.CompareTo(nextPair.Key);
            });

            foreach (KeyValuePair<string, UabInfo> pair in sortedList)
            {
                // Size and priority are written as lowercase hex, the form _ParseLine reads back
                // with base 16.
                sw.WriteLine("{0}|{1}|{2}|{3}|{4}", pair.Key, pair.Value.MD5, pair.Value.Size.ToString("x"), pair.Value.Priority.ToString("x"), pair.Value.DateTime);
            }
        }
    }
}

public class UabManager : Singleton<UabManager>
{
    public enum UabPriorities
    {
        Essential = 0,
        Deferred = 1*100,
    }

    public const string UAB_ROOT_NAME = "U";
    public static readonly string UAB_ROOT_PATH = Path.Combine(Application.persistentDataPath, UAB_ROOT_NAME);
    public const string UABS_VERSION_FILENAME = "UV.txt";
    /// <summary>
    /// The file name embeds the base version code, so a new base version finds no file and triggers
    /// the full reset in _DownloadUabs.
    /// </summary>
    public static readonly string BASE_UAB_LIST_FILENAME = UAB_ROOT_NAME + Game.BASE_VERSION.VersionCode + ".lst";
    /// <summary>
    /// The same name is used for the local current list and for the list fetched from the server.
    /// </summary>
    public const string UAB_LIST_FILENAME = UAB_ROOT_NAME + ".lst";
    public const string UAB_FILE_EXT = ".uab";

    private static readonly string _BASE_UAB_LIST_PATH_NAME = Path.Combine(UAB_ROOT_PATH, BASE_UAB_LIST_FILENAME);
    private static readonly string _CURRENT_UAB_LIST_PATH_NAME = Path.Combine(UAB_ROOT_PATH, UAB_LIST_FILENAME);

    public string UabsVersion { get; private set; }
    public float TotalDownloadableSize { get; private set; }
    public int TotalDownloadableCount { get; private set; }
    /// <summary>
    /// Starts at -1 and is incremented before each fetch, so it is the zero-based index of the file
    /// in progress.
    /// </summary>
    public int CurrentDownloadingIndex { get; private set; }

    public bool IsDownloading = false;
    public bool IsDone = false;

    private UabInfoList _currentUabInfoList = new UabInfoList();
    private UabInfoList _baseUabInfoList = new UabInfoList();

    public UabManager()
    {
        if (!Directory.Exists(UAB_ROOT_PATH))
        {
            Directory.CreateDirectory(UAB_ROOT_PATH);
        }
    }

    /// <summary>
    /// Returns true when the download coroutine was started and false when the stored version
    /// already matches. Completion is reported later through IsDone; on failure IsDownloading
    /// becomes false while IsDone stays false.
    /// </summary>
    public bool DownloadUabs()
    {
        IsDownloading = true;
        IsDone = false;

        TotalDownloadableSize = 0;
        TotalDownloadableCount = 0;
        CurrentDownloadingIndex = -1;

        bool needToDownload = true;

        // get local UABs version
        string uabsVersionFilePathName = Path.Combine(UAB_ROOT_PATH, UABS_VERSION_FILENAME);
        // A missing version file leaves needToDownload true, so a fresh install always syncs.
        if (File.Exists(uabsVersionFilePathName))
        {
            using (StreamReader sr = new StreamReader(uabsVersionFilePathName))
            {
                UabsVersion = sr.ReadLine();
                // Only the first line of the version file is compared.
                if (UabsVersion == Singleton<InitializationSystem>.Instance().ResVersion)
                {
                    needToDownload = false;
                }
            }
        }

        if (needToDownload)
        {
            Game.Instance.StartCoroutine(_DownloadUabs());
        }
        else
        {
            IsDownloading = false;
            IsDone = true;
        }

        return needToDownload;
    }

    private IEnumerator _DownloadUabs()
    {
        // All lists and bundles are fetched relative to this folder URL.
        string baseUabListUrl = Singleton<InitializationSystem>.Instance().ResBaseUrl + UAB_ROOT_NAME + "/";

        // first of all, download Base UAB List from server
        if (!File.Exists(_BASE_UAB_LIST_PATH_NAME))
        {
            // if client don't have any uabs, reset client local uab list
            Directory.Delete(UAB_ROOT_PATH, true);
            Directory.CreateDirectory(UAB_ROOT_PATH);

            // download base UAB list from server
            using (HttpDownloader hd = new HttpDownloader())
            {
                yield return Game.Instance.StartCoroutine(hd.Download(baseUabListUrl, BASE_UAB_LIST_FILENAME, null, Singleton<InitializationSystem>.Instance().ResVersion));
                // On failure the coroutine ends before anything is saved, so the next call starts
                // over.
                if (!hd.IsDone)
                {
                    IsDownloading = false;
                    yield break;
                }

                // save base UAB list
                using (StreamWriter sw = new StreamWriter(_BASE_UAB_LIST_PATH_NAME))
                {
                    sw.Write(hd.GetDataAsText());
                }
            }
        }

        // Runs after the base list is guaranteed on disk. On a first run the current list file is
        // missing and stays empty, so every comparison falls back to the base list.
        _baseUabInfoList.InitializeFromFile(_BASE_UAB_LIST_PATH_NAME);
        _currentUabInfoList.InitializeFromFile(_CURRENT_UAB_LIST_PATH_NAME);

        // then, download UAB list from server
        UabInfoList serverUabInfoList = new UabInfoList();
        using (HttpDownloader hd = new HttpDownloader())
        {
            yield return Game.Instance.StartCoroutine(hd.Download(baseUabListUrl, UAB_LIST_FILENAME, null, Singleton<InitializationSystem>.Instance().ResVersion));
            if(!hd.IsDone)
            {
                IsDownloading = false;
                yield break;
            }

            // The server list is held only in memory; the local current list gains an entry only
            // once its file is written.
            serverUabInfoList.InitializeFromText(hd.GetDataAsText(), UAB_ROOT_PATH);
        }

        // compare UAB lists
        Dictionary<string, UabInfo> downloadableUabInfoList = new Dictionary<string,UabInfo>();
        foreach (KeyValuePair<string, UabInfo> serverUabInfo in serverUabInfoList.AllUabInfo)
        {
            // Skips keys that resolve outside the root folder, such as ones containing "..", so
            // they are never downloaded or recorded.
            if (!_IsInsideUabRoot(serverUabInfo.Key + UAB_FILE_EXT))
            {
                continue;
            }

            UabInfo currentUabInfo;
            // The current list takes precedence over the base list; a key found in neither leaves
            // currentUabInfo null and counts as new.
            if (!_currentUabInfoList.AllUabInfo.TryGetValue(serverUabInfo.Key, out currentUabInfo))
            {
                _baseUabInfoList.AllUabInfo.TryGetValue(serverUabInfo.Key, out currentUabInfo);
            }

            if (currentUabInfo == null || currentUabInfo.MD5 != serverUabInfo.Value.MD5)
            {
                DebugEx.LogDebug(string.Format("{0}, {1}, {2}, {3}", serverUabInfo.Key + UAB_FILE_EXT, currentUabInfo == null ? string.Empty : currentUabInfo.MD5, serverUabInfo.Value.MD5, serverUabInfo.Value.Size));

                downloadableUabInfoList.Add(serverUabInfo.Key, serverUabInfo.Value);

                // A Size of 0x100000 adds exactly 1.0 to the megabyte total.
                TotalDownloadableSize += serverUabInfo.Value.Size / 1024.0f / 1024.0f;
                TotalDownloadableCount++;
            }
        }
        yield return null;

        // download UAB files, and rewrite UAB list
        foreach (KeyValuePair<string, UabInfo> downloadableUabInfo in downloadableUabInfoList)
        {
            CurrentDownloadingIndex++;

            using (HttpDownloader hd = new HttpDownloader())
            {
                yield return Game.Instance.StartCoroutine(hd.Download(baseUabListUrl, downloadableUabInfo.Key + UAB_FILE_EXT, null, downloadableUabInfo.Value.DateTime));

                if (!hd.IsDone)
                {
                    IsDownloading = false;
                    yield break;
                }

                // Keys may contain folders, so "a/b" is written to U/a/b.uab after creating U/a.
                string downloadedUabPathName = Path.Combine(UAB_ROOT_PATH, downloadableUabInfo.Key + UAB_FILE_EXT);
                string downloadedUabPath = Path.GetDirectoryName(downloadedUabPathName);
                if (!Directory.Exists(downloadedUabPath))
                {
                    Directory.CreateDirectory(downloadedUabPath);
                }

                File.WriteAllBytes(downloadedUabPathName, hd.GetDataAsBytes());

                // Saving after every file means an interrupted run keeps the finished entries, and
                // the next run skips them because their checksums now match.
                _currentUabInfoList.SetUabInfo(downloadableUabInfo.Key, downloadableUabInfo.Value);
                _currentUabInfoList.Save();
            }
        }

        // rewrite UABs version file
        string uabsVersionFilePathName = Path.Combine(UAB_ROOT_PATH, UABS_VERSION_FILENAME);
        // Reached only when every download succeeded; until then the old version line stays and
        // DownloadUabs keeps resyncing.
        using (StreamWriter sw = new StreamWriter(uabsVersionFilePathName))
        {
            sw.WriteLine(Singleton<InitializationSystem>.Instance().ResVersion);
        }

        UabsVersion = Singleton<InitializationSystem>.Instance().ResVersion;

        IsDownloading = false;
        IsDone = true;
    }

    /// <summary>
    /// Adds a trailing separator to the root before the prefix test, so a sibling folder such as
    /// "U2" does not pass as inside "U". The ordinal comparison works on the fully resolved paths.
    /// </summary>
    private static bool _IsInsideUabRoot(string relativePathName)
    {
        string rootFullPath = Path.GetFullPath(UAB_ROOT_PATH).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPathName = Path.GetFullPath(Path.Combine(UAB_ROOT_PATH, relativePathName));
        return fullPathName.StartsWith(rootFullPath, StringComparison.Ordinal);
    }
}
