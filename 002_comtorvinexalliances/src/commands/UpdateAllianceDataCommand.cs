/*
 * A base class and two subclasses for commands that change one alliance field on the server. Each
 * subclass sends the alliance id plus its new value, and all of them share the reply handling. The
 * server returns the whole alliance, which overwrites the local object before onSuccess runs. In
 * mock mode a subclass first writes its value into the local data, then the base echoes the
 * alliance back as the reply.
 */
using System;
using com.torvinex.alliances;
using com.torvinex.alliances.rpc;
using com.torvinex.rpc;
using raksha;

namespace com.torvinex.alliances.commands
{
    public abstract class UpdateAllianceDataCommand<TRequest>
        : BaseAllianceCommand<TRequest, UpdateAllianceDataResponse>
        where TRequest : ProtoItem, new()
    {
        protected readonly IAlliance alliance;
        protected Action onSuccess;

        public UpdateAllianceDataCommand(IAlliance alliance, 
            Action onSuccess,
            AllianceCommandErrorHandle customErrorHandler = null)
            : base (customErrorHandler)
        {
            this.alliance = alliance;
            this.onSuccess = onSuccess;
        }

        /// <summary>
        /// The whole alliance is refilled from the reply, not just the field that was sent.
        /// </summary>
        protected override void HandleResponse(UpdateAllianceDataResponse response)
        {
            alliance.PopulateFromTO(response.alliance);
            if (onSuccess != null)
                onSuccess();
        }

        public override void HandleMocked()
        {
            // Builds the fake reply from the current local state, so any change a subclass wants
            // mocked must already be applied.
            var response = new UpdateAllianceDataResponse {
                alliance = alliance.PopulateToTO(),
            };
            HandleResponse(response);
        }
    }

// Collection of derived commands 
    public class UpdateAllianceDataNameCommand
        : UpdateAllianceDataCommand<UpdateAllianceNameRequest>
    {
        private readonly string allianceName;

        public UpdateAllianceDataNameCommand(string allianceName, IAlliance alliance, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
            : base(alliance, onSuccess, customErrorHandler)
        {
            this.allianceName = allianceName;
            
        }
        
        public override void HandleMocked()
        {
            // Must come before base.HandleMocked, which snapshots the alliance into the reply.
            // Written after it, the echo would carry the old name and onSuccess would run while
            // the alliance still held it.
            alliance.Data.name = allianceName;
            base.HandleMocked();
        }

        protected override void PopulateRequest(UpdateAllianceNameRequest request)
        {
            request.allianceId = alliance.Id;
            request.data = allianceName;
        }
    }
    
    public class UpdateAllianceDataDescriptionCommand
        : UpdateAllianceDataCommand<UpdateAllianceDescriptionRequest>
    {
        private readonly string allianceDescription;

        public UpdateAllianceDataDescriptionCommand(string allianceDescription, IAlliance alliance, Action onSuccess, AllianceCommandErrorHandle customErrorHandler = null)
            : base (alliance, onSuccess, customErrorHandler)
        {
            this.allianceDescription = allianceDescription;
        }

        public override void HandleMocked()
        {
            // Same order as the name command: the description goes in before the base builds its
            // echo.
            alliance.Data.description = allianceDescription;
            base.HandleMocked();
        }


        protected override void PopulateRequest(UpdateAllianceDescriptionRequest request)
        {
            request.allianceId = alliance.Id;
            request.data = allianceDescription;
        }
    }
  
}
