/*
 * Maps a list of device model names to per-orientation UI settings under an id. The id, the model
 * strings and the nested DeviceUiScreenOrientationConfig objects are serialized as keys 1 to 3.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using raksha;

  public class DeviceUiConfig : RakshaItem
  {
    public string id = String.Empty;

    public string[] deviceModels = new string[0];

    public DeviceUiScreenOrientationConfig[] orientationConfig = new DeviceUiScreenOrientationConfig[0];


    public DeviceUiConfig()
      : base()
    {
    }

    public DeviceUiConfig(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          this.id = _input.ReadString();
          break;
        case 2:
          // Replaces the model list with the strings read under key 2.
          this.deviceModels = _input.ReadStrings();
          break;
        case 3:
          // Replaces the orientation settings with the nested objects read under key 3.
          this.orientationConfig = (DeviceUiScreenOrientationConfig[])_input.ReadObjects(typeof(DeviceUiScreenOrientationConfig));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      _output.Write(1, this.id);
      // Written with no null or empty check, unlike orientationConfig below.
      _output.Write(2, this.deviceModels);
      if (this.orientationConfig != null)
      {
        _output.Write(3, this.orientationConfig);
      }
    }
  }
}
