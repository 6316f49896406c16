/*
 * Holds per-event overrides keyed by id: pickup currency names, vehicle prefabs, background and
 * character sprites, a vehicle sprite, a mission stamp sprite, an external link string, and
 * optional intro and outro onboarding flows. ReadKey maps keys 1 to 13 to the id and the strings,
 * and keys 14 and 15 to the two flows, skipping anything else. Write always emits the id, each
 * string only when non-empty, and each flow only when not null, so a default instance produces
 * only key 1.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using System.ComponentModel;
  using raksha;

  public class EventOverridesTemplate : RakshaItem
  {
    public string id = String.Empty;

    /// <summary>
    /// Null means no intro flow is set. It is read as a nested OnboardingFlowTemplate under key 14.
    /// </summary>
    [DefaultValue((string)null)]
    public OnboardingFlowTemplate IntroFlow;

    [DefaultValue((string)null)]
    public OnboardingFlowTemplate OutroFlow;

    /// <summary>
    /// An empty string means no override is set. An empty value is never written, and it reads back
    /// as empty.
    /// </summary>
    [DefaultValue("")]
    public string PickupCurrency_General = String.Empty;

    [DefaultValue("")]
    public string PickupCurrency1 = String.Empty;

    [DefaultValue("")]
    public string PickupCurrency2 = String.Empty;

    [DefaultValue("")]
    public string PickupCurrency3 = String.Empty;

    [DefaultValue("")]
    public string EventVehiclePrefab = String.Empty;

    [DefaultValue("")]
    public string EventBigVehiclePrefab = String.Empty;

    [DefaultValue("")]
    public string BackgroundImage = String.Empty;

    [DefaultValue("")]
    public string CharacterSprite = String.Empty;

    [DefaultValue("")]
    public string CharacterBgSprite = String.Empty;

    [DefaultValue("")]
    public string VehicleSprite = String.Empty;

    [DefaultValue("")]
    public string MissionStampSprite = String.Empty;

    /// <summary>
    /// Stored and written as a plain string. Nothing here checks its form.
    /// </summary>
    [DefaultValue("")]
    public string ExternalLinkUrl = String.Empty;


    public EventOverridesTemplate()
      : base()
    {
    }

    public EventOverridesTemplate(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // The strings use keys 2 to 13 in field declaration order, while the two flows, although
      // declared first, use keys 14 and 15.
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;
        case 2:
          this.PickupCurrency_General = _input.ReadString();
          break;
        case 3:
          this.PickupCurrency1 = _input.ReadString();
          break;
        case 4:
          this.PickupCurrency2 = _input.ReadString();
          break;
        case 5:
          this.PickupCurrency3 = _input.ReadString();
          break;
        case 6:
          this.EventVehiclePrefab = _input.ReadString();
          break;
        case 7:
          this.EventBigVehiclePrefab = _input.ReadString();
          break;
        case 8:
          this.BackgroundImage = _input.ReadString();
          break;
        case 9:
          this.CharacterSprite = _input.ReadString();
          break;
        case 10:
          this.CharacterBgSprite = _input.ReadString();
          break;
        case 11:
          this.VehicleSprite = _input.ReadString();
          break;
        case 12:
          this.MissionStampSprite = _input.ReadString();
          break;
        case 13:
          this.ExternalLinkUrl = _input.ReadString();
          break;
        case 14:
          // Each flow is read as one nested object and replaces any earlier value.
          this.IntroFlow = (OnboardingFlowTemplate)_input.ReadObject(typeof(OnboardingFlowTemplate));
          break;
        case 15:
          this.OutroFlow = (OnboardingFlowTemplate)_input.ReadObject(typeof(OnboardingFlowTemplate));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // The id is written even when empty, so every written instance carries key 1.
      _output.Write(1, this.id);
      if (!String.IsNullOrEmpty(this.PickupCurrency_General))
      {
        _output.Write(2, this.PickupCurrency_General);
      }
      if (!String.IsNullOrEmpty(this.PickupCurrency1))
      {
        _output.Write(3, this.PickupCurrency1);
      }
      if (!String.IsNullOrEmpty(this.PickupCurrency2))
      {
        _output.Write(4, this.PickupCurrency2);
      }
      if (!String.IsNullOrEmpty(this.PickupCurrency3))
      {
        _output.Write(5, this.PickupCurrency3);
      }
      if (!String.IsNullOrEmpty(this.EventVehiclePrefab))
      {
        _output.Write(6, this.EventVehiclePrefab);
      }
      if (!String.IsNullOrEmpty(this.EventBigVehiclePrefab))
      {
        _output.Write(7, this.EventBigVehiclePrefab);
      }
      if (!String.IsNullOrEmpty(this.BackgroundImage))
      {
        _output.Write(8, this.BackgroundImage);
      }
      if (!String.IsNullOrEmpty(this.CharacterSprite))
      {
        _output.Write(9, this.CharacterSprite);
      }
      if (!String.IsNullOrEmpty(this.CharacterBgSprite))
      {
        _output.Write(10, this.CharacterBgSprite);
      }
      if (!String.IsNullOrEmpty(this.VehicleSprite))
      {
        _output.Write(11, this.VehicleSprite);
      }
      if (!String.IsNullOrEmpty(this.MissionStampSprite))
      {
        _output.Write(12, this.MissionStampSprite);
      }
      if (!String.IsNullOrEmpty(this.ExternalLinkUrl))
      {
        _output.Write(13, this.ExternalLinkUrl);
      }
      // Flows are written with the third argument set to true, like the nested writes in
      // DroneTemplate.
      if (this.IntroFlow != null)
      {
        _output.Write(14, this.IntroFlow, true);
      }
      // A null OutroFlow writes nothing, and a reader then leaves the field null.
      if (this.OutroFlow != null)
      {
        _output.Write(15, this.OutroFlow, true);
      }
    }
  }
}
