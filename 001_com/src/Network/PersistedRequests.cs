/*
 * Serializes the network queue as a ProtoItem with the request array under key 1, reading each
 * element back through BaseCommsPersistence.ReadAndCreate.
 */
using com.torvinex.pangolin.commands;
using raksha;

/// <summary>The saved form of the network queue: its requests in order.</summary>
public class PersistedRequests : ProtoItem
{
    public BaseCommsPersistence[] requests = new BaseCommsPersistence[0];

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key)
        {
            case 1:
                requests = (BaseCommsPersistence[])_input.ReadObjects(typeof(BaseCommsPersistence), BaseCommsPersistence.ReadAndCreate);
                break;
            // Unknown keys are skipped, so data carrying extra fields still loads.
            default:
                _input.Skip();
                break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        _output.Write(1, requests);
    }
}
