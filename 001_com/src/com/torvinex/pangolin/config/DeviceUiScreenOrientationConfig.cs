/*
 * Holds UI layout values that apply to a set of screen orientations: safe-region insets, a scaler
 * match value, a camera zoom and an input multiplier. ReadKey and Write map these to keys 2 and 4
 * to 10. Orientations are carried as unsigned integers, and every scalar is left out when it
 * equals its default.
 */
namespace com.torvinex.pangolin.config
{
  using System.ComponentModel;
  using raksha;

  public class DeviceUiScreenOrientationConfig : RakshaItem
  {
    /// <summary>
    /// Each entry goes on the wire as its enum value cast to uint.
    /// </summary>
    public UiConfigScreenOrientation[] ScreenOrientation = new UiConfigScreenOrientation[0];

    [DefaultValue(0)]
    public int safeRegionTop;

    [DefaultValue(0)]
    public int safeRegionBottom;

    [DefaultValue(0)]
    public int safeRegionLeft;

    [DefaultValue(0)]
    public int safeRegionRight;

    [DefaultValue(0f)]
    public float scalerMatchWidthOrHeight;

    [DefaultValue(0f)]
    public float inGameCameraZoom;

    /// <summary>
    /// 0.36 is the default. Write compares against (float)0.36, the same float as 0.36f, so the
    /// default is omitted and a read with no key 10 keeps it.
    /// </summary>
    [DefaultValue(0.36f)]
    public float inGameInputMultiplier = 0.36f;


    public DeviceUiScreenOrientationConfig()
      : base()
    {
    }

    public DeviceUiScreenOrientationConfig(RakshaRoot root)
      : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 2:
          // Reads all orientation values in one call and converts each by a cast. The loop runs
          // backward but still puts value i at index i, so the order is preserved.
          uint[] ScreenOrientation_values = _input.ReadUints();
          int ScreenOrientation_count = ScreenOrientation_values.Length;
          // A new array sized to the number of values read replaces the old one. An empty read
          // gives an empty array.
          this.ScreenOrientation = new UiConfigScreenOrientation[ScreenOrientation_count];
          for (int i = ScreenOrientation_count - 1; i >= 0; --i)
          {
            this.ScreenOrientation[i] = (UiConfigScreenOrientation)ScreenOrientation_values[i];
          }
          break;
        case 4:
          this.safeRegionTop = _input.ReadInt();
          break;
        case 5:
          this.safeRegionBottom = _input.ReadInt();
          break;
        case 6:
          this.safeRegionLeft = _input.ReadInt();
          break;
        case 7:
          this.safeRegionRight = _input.ReadInt();
          break;
        case 8:
          this.scalerMatchWidthOrHeight = _input.ReadFloat();
          break;
        case 9:
          this.inGameCameraZoom = _input.ReadFloat();
          break;
        case 10:
          this.inGameInputMultiplier = _input.ReadFloat();
          break;
        // Keys 1 and 3 have no case here and are skipped like any other unknown key.
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // Writes one key 2 entry per orientation, in array order. A null or empty array writes
      // nothing.
      if (this.ScreenOrientation != null && this.ScreenOrientation.Length > 0)
      {
        for (int i = 0, count = this.ScreenOrientation.Length; i < count; ++i)
        {
          _output.Write(2, (uint)this.ScreenOrientation[i]);
        }
      }
      // Each inset is written only when non-zero, so 0 is what a reader keeps when the key is
      // absent.
      if (this.safeRegionTop != 0)
      {
        _output.Write(4, this.safeRegionTop);
      }
      if (this.safeRegionBottom != 0)
      {
        _output.Write(5, this.safeRegionBottom);
      }
      if (this.safeRegionLeft != 0)
      {
        _output.Write(6, this.safeRegionLeft);
      }
      if (this.safeRegionRight != 0)
      {
        _output.Write(7, this.safeRegionRight);
      }
      if (this.scalerMatchWidthOrHeight != 0)
      {
        _output.Write(8, this.scalerMatchWidthOrHeight);
      }
      if (this.inGameCameraZoom != 0)
      {
        _output.Write(9, this.inGameCameraZoom);
      }
      if (this.inGameInputMultiplier != (float)0.36)
      {
        _output.Write(10, this.inGameInputMultiplier);
      }
    }
  }
}
