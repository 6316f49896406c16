/*
 * Disk-backed queue for event strings. Add collects messages as lines in an in-memory buffer. When
 * the next message would push the buffer past its maximum byte size, the buffer is first written
 * out as a new file in the send folder. Outbound returns the first file by sorted name, loading it
 * once and caching it until DeleteOutbound removes it. If the folder has no sendable file, the
 * buffer is written to a file and used instead; files larger than the maximum send size are
 * deleted when met.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Linq;

public class KinesisMessageQueue : IKinesisMessageQueue
{
    private const string Channel = "Analytics/Kinesis";

    private StringBuilder InMemoryEventBuffer = new StringBuilder();

    /// <summary>
    /// UTF-8 byte count of the buffered messages, not counting the newline added after each one.
    /// </summary>
    private int InMemoryBufferSize;

    private string SendFolder;

    private int MaxBufferSize;

    private long MaxSendSize;

    private int FileSequence;

    private IKinesisMessage _outbound;

    /// <summary>
    /// Defaults are a 5120-byte memory buffer and a 1048576-byte (1 MiB) limit per sent file. The
    /// folder is created here if it is missing.
    /// </summary>
    public KinesisMessageQueue(string sendFolder, int maxBufferSize = 5120, int maxSendSize = 1048576)
    {
        this.SendFolder = sendFolder;
        this.MaxBufferSize = maxBufferSize;
        this.MaxSendSize = maxSendSize;

        if (!Directory.Exists(sendFolder))
        {
            Directory.CreateDirectory(sendFolder);
        }
    }

    public long Buffered
    {
        get
        {
            return this.InMemoryBufferSize;
        }
    }

    /// <summary>
    /// Scans the folder on every read, so the cost grows with the number of files.
    /// </summary>
    public long Persisted
    {
        get
        {
            // Calculate how much we have on disk
            long persisted = 0;
            string[] files = Directory.GetFiles(SendFolder);
            foreach(string file in files)
            {
                persisted += new FileInfo(file).Length;
            }
            return persisted;
        }
    }

    public IKinesisMessage Outbound
    {
        get
        {
            if( _outbound == null )
            {
                _outbound = NextOutbound();
            }

            return _outbound;
        }
    }

    public void Add(string message)
    {
        var sizeInBytes = Encoding.UTF8.GetByteCount(message);

        // The check runs before appending, so one message larger than the cap still goes into the
        // emptied buffer. Example: cap 5120, buffer 5000, message 200 bytes gives 5200 > 5120, so
        // the 5000 bytes go to disk and the buffer restarts with the 200-byte message.
        if (this.InMemoryBufferSize + sizeInBytes > this.MaxBufferSize)
        {
            WriteMemoryToDisk();
        }

        InMemoryEventBuffer.AppendLine(message);
        InMemoryBufferSize += sizeInBytes;
    }

    public void DeleteOutbound()
    {
        if( _outbound != null )
        {
            // Deleting the file and clearing the cache make the next Outbound read pick the next
            // file.
            _outbound.Delete();
            _outbound = null;
        }
    }

    public IKinesisMessage WriteMemoryToDisk()
    {
        // Returns null for an empty buffer, so no empty files are written.
        if( InMemoryEventBuffer.Length == 0 )
        {
            return null;
        }

        // File sequence is just to make sure the files are saved in order right after each other. Should never be long enough to overflow.
        string persistentFile = string.Format("{0}ev.{1}-{2:0000000000}", this.SendFolder + System.IO.Path.DirectorySeparatorChar , DateUtils.DateTimeToUnixMs(System.DateTime.UtcNow), this.FileSequence);

        byte[] payload = Encoding.UTF8.GetBytes(InMemoryEventBuffer.ToString());
        InMemoryEventBuffer.Length = 0; // Reset string builder
        InMemoryBufferSize = 0;
        FileSequence++;

        return KinesisMessage.Save(
            persistentFile,
            payload
        );

    }

    private string PickNextFile()
    {
        // Sorted by full path. Every file in the folder is treated as a message, whatever its
        // name.
        string[] files = Directory.GetFiles(SendFolder).OrderBy(s => s).ToArray();

        foreach (string file in files)
        {
            if (new FileInfo(file).Length > this.MaxSendSize)
            {
                // PURGE - CANT SEND
                Logger.WarnCh(Channel, "File exceeds Max Send Size. Purging File", file);
                File.Delete(file);
            }
            else
            {
                return file;
            }
        }

        return null;
    }

    private IKinesisMessage NextOutbound()
    {
        string file = PickNextFile();

        if (file != null)
        {
            return KinesisMessage.Load(file);
        }
        else
        {
            if (InMemoryEventBuffer.Length > 0)
            {
                // With no files on disk, the pending memory is written out so it can be sent
                // without waiting for the buffer to fill.
                return WriteMemoryToDisk();
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Clears the buffer and deletes every file in the folder. The cached outbound message is left
    /// as it is.
    /// </summary>
    public void Purge()
    {
        InMemoryEventBuffer.Length = 0;
        InMemoryBufferSize = 0;
        string[] files = Directory.GetFiles(SendFolder);
        foreach (string file in files)
        {
            File.Delete(file);
        }
    }
}
