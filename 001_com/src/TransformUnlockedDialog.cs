/*
 * Fills the unlock dialog with a vehicle template's translated name and the sprite at
 * "Transformations/" plus the template id; a null template leaves the dialog unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.pangolin.config;

public class TransformUnlockedDialog : BaseDialog {
	public Text TransformationTitle;
	public Image TransformationSprite;

    public void Set(VehicleTemplate vehicleTemplate) {
        if (vehicleTemplate != null) {
            TransformationTitle.text = Lang.Tran(vehicleTemplate.name);
            ResourceCache.LoadSpriteIntoImage("Transformations/" + vehicleTemplate.id, TransformationSprite);
    	}
	}
}
