/*
 * Persists event strings as lines of a text file so they survive between sessions. Save appends
 * every string from each given sequence as its own line to "<folder>/<name>.json", creating the
 * folder when needed. Load reads the lines back in file order, and Clear deletes the file. Because
 * Save appends rather than overwrites, saved events pile up until Clear runs, so a caller that
 * loads and then clears will not read the same events twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class FileSystemEventPersistance : IEventPersistance
{
    /// <summary>
    /// The default location is an "EventPersistence" folder under Unity's persistent data path,
    /// with the file base name "persistance".
    /// </summary>
    public FileSystemEventPersistance()
        : this(Application.persistentDataPath+"/EventPersistence", "persistance")
    {
    }

    /// <summary>
    /// Both arguments must be non-null. The folder is not created here but on the first Save.
    /// </summary>
    public FileSystemEventPersistance(string saveFolderName, string saveFileName)
    {
        if (saveFileName == null)
        {
            throw new ArgumentNullException("SaveFileName");
        }

        if (saveFolderName == null)
        {
            throw new ArgumentNullException("SaveFolderName");
        }

        this.SaveName = saveFileName;
        this.SaveFolderName = saveFolderName;
    }

    /// <summary>
    /// A null array writes nothing and touches no file, and null entries inside the array are
    /// skipped. Example: Save(["a","b"], null, ["c"]) appends the three lines a, b, c.
    /// </summary>
    public void Save(params IEnumerable<string>[] eventProviders)
    {
        if (eventProviders != null)
        {
            StringBuilder eventsToSave = new StringBuilder();

            for (int j = 0; j < eventProviders.Length; ++j)
            {
                var iEnumerable = eventProviders[j];
                if (iEnumerable != null)
                {
                    foreach (var eventString in iEnumerable)
                    {
                        eventsToSave.AppendLine(eventString);
                    }
                }
            }

            if (!Directory.Exists(this.SaveFolderName))
            {
                Directory.CreateDirectory(this.SaveFolderName);
            }

            // If no strings were gathered, an empty string is appended, which still creates the
            // file if it is absent.
            File.AppendAllText(this.GetSaveFilePath(), eventsToSave.ToString());
        }
    }

    /// <summary>
    /// Returns an empty list when the file does not exist. An event string that contains a newline
    /// comes back as several entries.
    /// </summary>
    public ICollection<string> Load()
    {
        var pendingEvents = new List<string>();
        var filePath = this.GetSaveFilePath();
        if (File.Exists(filePath))
        {
            var lines = File.ReadAllLines(filePath);
            pendingEvents.AddRange(lines);
        }

        return pendingEvents;
    }

    public void Clear()
    {
        this.Clear(this.SaveName);
    }

    private void Clear(string saveName)
    {
        var filePath = this.GetSaveFilePath(saveName);
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    private string GetSaveFilePath()
    {
        return this.GetSaveFilePath(this.SaveName);
    }

    /// <summary>
    /// For example, folder "X" and name "persistance" give "X/persistance.json".
    /// </summary>
    private string GetSaveFilePath(string name)
    {
        return string.Format("{0}/{1}.json", this.SaveFolderName, name);
    }

    private string SaveName;

    private string SaveFolderName;
}
