/*
 * Fills the game service's message headers. Each batch carries the current config versions and
 * client time. Each request carries config versions, analytics data and client time, taken from
 * its own HeaderData when it is a persisted request, otherwise from CurrentHeaderData at send
 * time. A non-empty ticket in a batch answer replaces the session's ticket.
 */
using System;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.model;
using com.torvinex.rpc;
using UnityEngine;

/// <summary>
/// The game service. Its requests carry the config versions, the client's UTC time and the
/// analytics data; a queued request carries those of the moment it was made. The server renews the
/// session's ticket in its batch answers.
/// </summary>
public class GameService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
{
    /// <summary>
    /// Both are set once per GameService instance, so every analytics block it builds names the
    /// same session id and start time.
    /// </summary>
    private readonly string sessionId = Guid.NewGuid().ToString("N");
    private readonly long sessionStartMs = ServerTime.NowMs;

    public override string ServiceName
    {
        get { return "gameservice"; }
    }

    protected override void PopulateBatchRequestHeader(BatchRequestHeader header)
    {
        header.gameContentVersion = GameConfigVersion;
        header.langContentVersion = LangConfigVersion;
        header.clientUtcTimeMs = ServerTime.NowMs;
    }

    protected override bool ReceivedBatchResponseHeader(BatchResponseHeader header)
    {
        // An empty or missing ticket leaves the current ticket in place.
        if (!string.IsNullOrEmpty(header.authenticationTicket))
        {
            Parent.Authentication.Ticket = header.authenticationTicket;
        }
        return true;
    }

    protected override void PopulatePreRequestHeader(RequestHeader header, IAuditCommand cmd)
    {
        // A queued or reloaded request keeps the versions, analytics and time of when it was
        // queued, not of when it is finally sent.
        var persisted = cmd as IPersistedNetworkRequest;
        var data = persisted != null ? persisted.HeaderData : CurrentHeaderData();
        header.gameConfigVersion = data.gameConfigVersion;
        header.langConfigVersion = data.langConfigVersion;
        header.analyticsData = data.analyticsData;
        header.clientUtcTimeMs = data.clientUtcTimeMs;
    }

    /// <summary>
    /// Every response header is accepted.
    /// </summary>
    protected override bool ReceivedResponseHeader(ResponseHeader header)
    {
        return true;
    }

    /// <summary>The header data of now: config versions, time and analytics data.</summary>
    public BaseCommsPersistence CurrentHeaderData()
    {
        // With no App instance or no profile, playerLocalId goes out as an empty string.
        var profile = App.Instance != null ? App.Instance.Profile : null;
        return new BaseCommsPersistence
        {
            gameConfigVersion = GameConfigVersion,
            langConfigVersion = LangConfigVersion,
            clientUtcTimeMs = ServerTime.NowMs,
            analyticsData = new AnalyticsDataTO
            {
                app = new AnalyticsAppDataTO { version = Application.version },
                session = new AnalyticsSessionDataTO { id = sessionId, startTime = sessionStartMs },
                client = new AnalyticsClientDataTO { playerLocalId = profile != null ? profile.GetServerOrLocalClide() : string.Empty }
            }
        };
    }

    private static string GameConfigVersion
    {
        // A missing config handler gives an empty version string instead of throwing.
        get { return GameConfigHandler.Instance != null ? GameConfigHandler.Instance.Version : string.Empty; }
    }

    private static string LangConfigVersion
    {
        get
        {
            var handler = com.torvinex.sharedlang.LangConfigHandler.Instance;
            return handler != null ? handler.Version : string.Empty;
        }
    }
}
