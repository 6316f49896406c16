/*
 * Pairs an event payload with the file that holds it on disk. Instances come only from Save, which
 * writes the bytes to the file first, or Load, which reads them from it. Delete removes the file,
 * while the payload in memory stays readable.
 */
using System.IO;
using System.Text;


public class KinesisMessage : IKinesisMessage
{
    private KinesisMessage()
    {

    }

    public byte[] Payload
    {
        get
        {
            return this._payload;
        }
    }

    public string PayloadAsString
    {
        get
        {
            return Encoding.UTF8.GetString(this.Payload);
        }
    }


    public static KinesisMessage Save(string persistentFile, byte[] payload)
    {
        File.WriteAllBytes(persistentFile, payload);

        return new KinesisMessage()
        {
            _persistentFile = persistentFile,
            _payload = payload
        };
    }


    public static KinesisMessage Load(string persistentFile)
    {
        return new KinesisMessage()
        {
            _persistentFile = persistentFile,
            _payload = File.ReadAllBytes(persistentFile)
        };
    }


    public void Delete()
    {
        File.Delete(_persistentFile);
    }

    private string _persistentFile;
    private byte[] _payload;
}
