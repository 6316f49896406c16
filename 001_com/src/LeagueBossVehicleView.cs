/*
 * Boss vehicle view that, after base setup, puts the league room's mini portrait on ProfilePicture
 * when one is assigned.
 */
using com.torvinex.utils;
using UnityEngine;

public class LeagueBossVehicleView : VehicleView {
	
	public SpriteRenderer ProfilePicture;

    public override void Init(VehicleModel model, GameObjectPool pool)
    {
        base.Init(model, pool);

		if (this.ProfilePicture) {
	        this.ProfilePicture.sprite = ResourceCache.Load<Sprite>(Model.GameSession.LeagueRoom.BossMiniPortrait);
		}
    }
}
