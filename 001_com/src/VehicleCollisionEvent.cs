/*
 * Turns a 2D trigger overlap between two vehicle collision components into a collision or dodge
 * report on this vehicle's model, provided both sides allow the contact.
 */
using UnityEngine;

public class VehicleCollisionEvent : MonoBehaviour
{
	[SerializeField]
	public VehicleView ParentVehicle;
    public bool OnlyCollideWithPlayer;

	public bool OnlySendDodgeEvent;

	protected void OnTriggerEnter2D(Collider2D other)
	{   
		// Unity calls this handler on both overlapping objects, so each vehicle reports the
		// contact for itself.
		if (other == null || ParentVehicle == null || !ParentVehicle.ModelValid) return;

		var otherEvent = other.transform.GetComponent<VehicleCollisionEvent>();
		// A dodge-only component on the other side is never treated as a partner, though it still
		// reports dodges from its own handler.
		if (otherEvent == null || otherEvent.ParentVehicle == null || otherEvent.OnlySendDodgeEvent) return;

		var canCollideA = CanCollideWith(otherEvent.ParentVehicle);
		var canCollideB = otherEvent.CanCollideWith(ParentVehicle);
		// Both filters must pass, and a player-only component accepts only partners on the
		// Friendly team.
		if (!canCollideA || !canCollideB) return;  
			
		// The contact point is halfway between the two components' positions.
		var collisionPoint = Vector3.Lerp(other.transform.position, transform.position, 0.5f);

		if (OnlySendDodgeEvent)
		{
			ParentVehicle.Model.OnDodge(otherEvent.ParentVehicle.Model, collisionPoint);
		}
		else
		{
			ParentVehicle.Model.Controller.CollisionEventFromView(otherEvent.ParentVehicle.Model, collisionPoint);
		}
	}

	public bool CanCollideWith(VehicleView other)
	{
		return !OnlyCollideWithPlayer || other.Model.Team == Teams.Friendly;
	}
}
