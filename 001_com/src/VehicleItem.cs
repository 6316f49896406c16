/*
 * Draws one vehicle as layered UI images: body, shadow, main and side guns, weapon mount,
 * hardpoint markers, armor sections and an optional VFX overlay. Either Init overload stores the
 * template, subscribes to the garage's upgrade events and to skin changes on the current-profile
 * bus, then calls Refresh. Refresh rebuilds every layer from the template and from the garage's
 * upgrade state for that vehicle. An upgrade event for this template calls Refresh again and plays
 * the animation for that upgrade type. A skin change only recolours the body material.
 */
using DG.Tweening;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

public class VehicleItem : IMonoBehaviour {

    /// <summary>
    /// Stored only by the profile overload of Init; the drawing code reads ownership from the
    /// garage instead.
    /// </summary>
    VehicleProfileTO vehicleProfile;

    public Material VehicleMaterial;
    public Image VehicleImage;
    public Image VehicleShadowImage;
    public Image VehicleGunImage;
    public Image VehicleSideGun1Image;
    public Image VehicleSideGun2Image;
    public UIAnimSequence WeaponUpgradedAnim;
    public UIAnimSequence SideWeaponUpgradedAnim;
    public UIAnimSequence ArmorUpgradeAnim;

    public Image MountImage;
    public Image[] HardpointImages;
    public ArmorSection[] ArmorSections;
    public GameObject VehicleVFXOverlay;
    public GameObject Root;

    public VehicleTemplate Template { get; private set; }

    /// <summary>
    /// Only the two garage listeners are removed here; the skin listener was registered with this
    /// gameObject passed as its second argument.
    /// </summary>
    override protected void OnDestroy()
    {
        var profile = App.Instance.Profile;
        profile.Garage.OnVehicleUpgradeUnlocked.RemoveListener(VehicleUpgraded);
        profile.Garage.OnVehicleUpgraded.RemoveListener(VehicleUpgraded);
        base.OnDestroy();
    }

    internal void Init(VehicleTemplate template) {
        Template = template;
        var profile = App.Instance.Profile;
        profile.Garage.OnVehicleUpgradeUnlocked.AddListener(VehicleUpgraded);
        profile.Garage.OnVehicleUpgraded.AddListener(VehicleUpgraded);

        App.Instance.ProfileUtil.CurrentProfileBus.AddListener<CurrentVehicleSkinChanged>(HandleSkinChanged, gameObject);

        Refresh();
    }

    internal void Init(VehicleProfileTO vehicleProfile) {
        this.vehicleProfile = vehicleProfile;
        Template = GameConfigHandler.Instance.GetVehicleById(vehicleProfile.Template);
        var profile = App.Instance.Profile;
        profile.Garage.OnVehicleUpgradeUnlocked.AddListener(VehicleUpgraded);
        profile.Garage.OnVehicleUpgraded.AddListener(VehicleUpgraded);

        App.Instance.ProfileUtil.CurrentProfileBus.AddListener<CurrentVehicleSkinChanged>(HandleSkinChanged, gameObject);

        Refresh();
    }

    /// <summary>
    /// The garage events are shared by every vehicle, so events for other templates are ignored.
    /// Refresh runs before the animation so it plays over the updated images.
    /// </summary>
    void VehicleUpgraded(VehicleTemplate template, UpgradeType upgrade) {
        if (Template != template) { return; }

        Refresh();

        switch (upgrade)
        {
            case UpgradeType.MainWeapon1:
                if (WeaponUpgradedAnim != null) { WeaponUpgradedAnim.OnTriggerSequence(); }
                break;
            // Both side gun images show the SideWeapon1 upgrade, so one side animation covers
            // them.
            case UpgradeType.SideWeapon1:
                if (SideWeaponUpgradedAnim != null) { SideWeaponUpgradedAnim.OnTriggerSequence(); }
                break;
            case UpgradeType.Armor:
                if (ArmorUpgradeAnim != null) { ArmorUpgradeAnim.OnTriggerSequence(); }
                break;
            default:
                break;
        }
    }

    void HandleSkinChanged(CurrentVehicleSkinChanged even) {
        SetVehicleColours();
    }

    /// <summary>
    /// SetVehicleColours tints VehicleImage.material, so the material must be assigned first.
    /// SetupArmorImage reads VehicleImage.sprite, so the sprite must be assigned before that call.
    /// </summary>
    void Refresh() {
        var prefab = Template.prefab;
        var vehicleRenderer = ResourceCache.Load<SpriteRenderer>(prefab);
        var vehicleSprite = vehicleRenderer != null ? vehicleRenderer.GetComponent<SpriteRenderer>().sprite : null;

        // Each refresh copies VehicleMaterial, so colouring this item never changes the shared
        // asset or other items.
        VehicleImage.material = new Material(VehicleMaterial);
        VehicleImage.sprite = vehicleSprite;
        VehicleShadowImage.sprite = vehicleSprite;
        SetVehicleColours();

        SetupArmorImage();

        SetupWeaponImage(VehicleGunImage, UpgradeType.MainWeapon1);
        SetupWeaponImage(VehicleSideGun1Image, UpgradeType.SideWeapon1);
        SetupWeaponImage(VehicleSideGun2Image, UpgradeType.SideWeapon1);
        SetupVehicleVFXOverlay();

        if (Template.weaponSystem != null)
        {
            // The result is null when the vehicle isn't owned; it is passed on to the garage's
            // unlock check.
            var profile = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, Template);

            var isLevel1WeaponUnlocked = App.Instance.Profile.Garage.IsUpgradeUnlocked(profile, UpgradeType.MainWeapon1);
            // The template's MountPosition becomes local x and its MountDistance becomes local y.
            MountImage.transform.localPosition = new Vector3(Template.weaponSystem.MountPosition, Template.weaponSystem.MountDistance, 0);
            MountImage.enabled = isLevel1WeaponUnlocked;

            // Runs over the shorter of the template's hardpoints and HardpointImages; null image
            // slots are skipped.
            for (int i = 0; i < Template.weaponSystem.weaponHardpoints.Length; i++)
            {
                if (i >= HardpointImages.Length) { break; }
                if (HardpointImages[i] != null)
                {
                    HardpointImages[i].transform.localPosition = new Vector3(Template.weaponSystem.weaponHardpoints[i].positionOffset, Template.weaponSystem.weaponHardpoints[i].distanceOffset, 0);
                    // Only the first hardpoint marker turns by its aim angle, negated for the UI z
                    // rotation. Every other marker is reset to no rotation.
                    if (i == 0)
                    {
                        HardpointImages[i].transform.localRotation = Quaternion.Euler(0, 0, -Template.weaponSystem.weaponHardpoints[i].aimAngle);
                    }
                    else
                    {
                        HardpointImages[i].transform.localRotation = Quaternion.Euler(0, 0, 0);
                    }
                }
            }
        }
    }

    void SetVehicleColours()
    {
        // Reads the garage's entry for this template, whether or not the item was built from a
        // profile.
        var vehicleTO =  App.Instance.Profile.Garage.GetVehicleTO(Template);
        VehicleSpriteUtil.SetupColours(VehicleImage.material, Template, vehicleTO);
    }

    void SetupArmorImage() {
        // Diable all armor sections
        for (int i = 0; i < ArmorSections.Length; i++)
        {
            ArmorSections[i].SpriteUI.enabled = false;
        }

        // All sections are already hidden, so a template with no armor prefab, or one that fails
        // to load, shows no armor.
        var armorPrefabName = Template.armorPrefab;
        if (string.IsNullOrEmpty(armorPrefabName)) { return; }
        ArmorView armorPrefab = ResourceCache.Load<ArmorView>(armorPrefabName);
        if (armorPrefab == null) { return; }

        var vehicleRenderer = ResourceCache.Load<VehicleView>(Template.prefab).GetComponent<SpriteRenderer>();
        if (vehicleRenderer == null) { return; }
        var rendererBounds = VehicleImage.sprite.bounds;

        // Initialize armor images with correct positions
        for (int i = 0; i < ArmorSections.Length; i++)
        {
            // Section i copies section i of the armor prefab, so the prefab needs at least as many
            // sections as ArmorSections. Its local position is multiplied by 100 for the UI; its
            // scale is copied unchanged.
            var localPos = armorPrefab.ArmorSections[i].SpriteRenderer.transform.localPosition;
            ArmorSections[i].SpriteUI.transform.localPosition = localPos * 100;
            ArmorSections[i].SpriteUI.transform.localScale = armorPrefab.ArmorSections[i].SpriteRenderer.transform.localScale;
        }

        // Set correct armor level sprite
        var upgradeType = Template.levelSystem.armorUpgrade;
        // Null when the vehicle isn't owned; the garage call then decides whether armor counts as
        // unlocked.
        var vehicleProfile = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, Template);
        var isArmorUnlocked = App.Instance.Profile.Garage.IsUpgradeUnlocked(vehicleProfile, upgradeType);
        if (isArmorUnlocked)
        {
            // Armor level 0 already lights two sections, because 2 is added to the level.
            int upgradeLevel = App.Instance.Profile.Garage.GetUpgradeLevel(vehicleProfile, upgradeType) + 2;

            // idx counts lit sections over up to four rounds, and round a uses sprite tier
            // Levels[a]. Only the last pass over a section sets its sprite. With 3 sections and
            // level 2, upgradeLevel is 4: round 0 lights all three and gives sections 1 and 2
            // Levels[0]. Round 1 gives section 0 Levels[1] and stops.
            for (int a = 0, idx = 0; a < 4 && idx < upgradeLevel; a++)
            {
                for (int i = 0; i < ArmorSections.Length && idx < upgradeLevel; idx++, i++)
                {
                    ArmorSections[i].SpriteUI.enabled = true;
                    if (idx + ArmorSections.Length >= upgradeLevel)
                    {
                        ArmorSections[i].SpriteUI.sprite = ArmorSections[i].Levels[a];
                    }
                }
            }
        }
    }

    void SetupWeaponImage(Image image, UpgradeType upgradeType)
    {
        // Takes the first hardpoint whose upgradeRef matches; a template without a weapon system
        // counts as having no hardpoint.
        var weaponHardpointTemplate = Template.weaponSystem == null ? null : Template.weaponSystem.weaponHardpoints.Find(s => s.upgradeRef == upgradeType);
        // A vehicle without this weapon shows no image for it.
        if (weaponHardpointTemplate == null) { image.enabled = false; return; }
        var weaponProgression = weaponHardpointTemplate.weaponProgression;
        var vehicleProfile = GameConfigHandler.Instance.GetVehicleIfOwned(App.Instance.Profile.Garage, Template);
        
        var unlocked = App.Instance.Profile.Garage.IsUpgradeUnlocked(vehicleProfile, upgradeType);
        image.enabled = unlocked;

        if (unlocked) {
            // The level indexes weaponLevels directly, so the garage's level must lie within that
            // array.
            var upgradeLevel = App.Instance.Profile.Garage.GetUpgradeLevel(vehicleProfile, upgradeType);
            var prefab = weaponProgression.weaponLevels[upgradeLevel].weapon.prefab;
            var weaponRenderer = ResourceCache.Load<SpriteRenderer>(prefab);
            var weaponSprite = weaponRenderer != null ? weaponRenderer.GetComponent<SpriteRenderer>().sprite : null;
            // A weapon with Colors gets its own copy of VehicleMaterial and is tinted. Without
            // Colors only the sprite changes, and the image keeps whatever material it already
            // had.
            if(weaponProgression.weaponLevels[upgradeLevel].weapon.Colors != null) {
                image.material = new Material(VehicleMaterial);
                image.sprite = weaponSprite;
                VehicleSpriteUtil.SetupColours(image, weaponProgression.weaponLevels[upgradeLevel].weapon.Colors);
            }
            else {
                image.sprite = weaponSprite;
            }
        }
    }

    void SetupVehicleVFXOverlay()
    {
        // Each Refresh first removes the overlay it made before, so repeated refreshes don't stack
        // overlays.
        if (VehicleVFXOverlay != null)
        {
            Destroy(VehicleVFXOverlay);
        }
        if (string.IsNullOrEmpty(Template.vfxOverlayPrefab))
        {
            return;
        }
        // The overlay is made under Root. The prefab's local position and scale are then set on
        // the instance, relative to Root.
        var prefab = ResourceCache.Load<GameObject>(Template.vfxOverlayPrefab);
        var localPosition = prefab.transform.localPosition;
        var localScale = prefab.transform.localScale;
        VehicleVFXOverlay = Instantiate(prefab, Root.transform);
        VehicleVFXOverlay.transform.localPosition = localPosition;
        VehicleVFXOverlay.transform.localScale = localScale;
    }

}
