/*
 * Sends a start-purchase request naming the store, an in-app chest and a shop item, and passes the
 * response to the callback supplied at construction.
 */
using System;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.model;

public class StartPurchaseCommand : AbstractGameServiceRpc<StartPurchaseReq, StartPurchaseResp> {
	private StoreType storeType;
	private string iapChestId;
	private string shopItemId;
	private Action<StartPurchaseResp> responseHandler;

	public StartPurchaseCommand (StoreType storeType, string iapChestId, string shopItemId, Action<StartPurchaseResp> responseHandler) {
		this.storeType = storeType;
		this.iapChestId = iapChestId;
		this.shopItemId = shopItemId;
		this.responseHandler = responseHandler;
	}

	public override RpcType RpcEnumType {
		get {
			return RpcType.StartPurchase;
		}
	}

	protected override void PopulateRequest(StartPurchaseReq request) {
		request.storeType = storeType;
		// The chest id goes out under the request's inAppPurchaseChestId field.
		request.inAppPurchaseChestId = iapChestId;
		request.shopItemId = shopItemId;
	}

	protected override void HandleResponse(StartPurchaseResp response) {
		responseHandler(response);
	}
}
