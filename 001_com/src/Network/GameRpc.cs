using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.model;
using com.torvinex.rpc;
using raksha;

/// <summary>How a queued request relates to one queued after it.</summary>
public enum NetworkRequestSupercedability
{
    /// <summary>Both are sent.</summary>
    DoesNotSupercede,

    /// <summary>The later one makes this one needless: this one is dropped.</summary>
    Supercedes,

    /// <summary>The later one is needless: it is dropped.</summary>
    NewerShouldBeDiscarded,

    /// <summary>Requests before this one are not compared with the later one.</summary>
    CannotGoFurtherBack
}

/// <summary>A request that waits in the network queue until it can be sent, and is kept across starts.</summary>
public interface IPersistedNetworkRequest : IAuditCommand
{
    NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent);
    bool IsValid();
    bool ShouldWaitForDispatch();
    bool DoesSendProfile();

    /// <summary>The request's saved form, with the header data it was made with.</summary>
    BaseCommsPersistence Save();

    /// <summary>Takes the request back from its saved form.</summary>
    void Load(BaseCommsPersistence saved);

    /// <summary>The header data of the moment the request was made.</summary>
    BaseCommsPersistence HeaderData { get; set; }
}

/// <summary>A request of the game service.</summary>
public abstract class AbstractGameServiceRpc<TReq, TResp> : AbstractRpcCommand<TReq, TResp>
    where TReq : ProtoItem, new()
    where TResp : ProtoItem
{
    public abstract RpcType RpcEnumType { get; }

    public override int RpcTypeCode
    {
        get { return (int)RpcEnumType; }
    }
}

/// <summary>
/// A request of the game service that is queued, kept across starts, and sent with the header data
/// of the moment it was made.
/// </summary>
public abstract class AbstractPersistedGameServiceRpc<TReq, TResp, TPersist> : AbstractGameServiceRpc<TReq, TResp>, IPersistedNetworkRequest
    where TReq : ProtoItem, new()
    where TResp : ProtoItem
    where TPersist : BaseCommsPersistence, new()
{
    public BaseCommsPersistence HeaderData { get; set; } = new BaseCommsPersistence();

    public abstract NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent);

    protected abstract void Load(TPersist item);

    public abstract TPersist SaveImpl();

    public virtual bool IsValid()
    {
        return true;
    }

    public virtual bool ShouldWaitForDispatch()
    {
        return false;
    }

    public virtual bool DoesSendProfile()
    {
        return false;
    }

    public BaseCommsPersistence Save()
    {
        var saved = SaveImpl();
        saved.id = HeaderData.id;
        saved.gameConfigVersion = HeaderData.gameConfigVersion;
        saved.langConfigVersion = HeaderData.langConfigVersion;
        saved.analyticsData = HeaderData.analyticsData;
        saved.clientUtcTimeMs = HeaderData.clientUtcTimeMs;
        return saved;
    }

    public void Load(BaseCommsPersistence saved)
    {
        HeaderData = saved;
        Load((TPersist)saved);
    }
}
