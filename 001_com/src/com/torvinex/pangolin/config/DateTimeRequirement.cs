/*
 * Holds a time window as two millisecond offsets from RakshaConstants.Epoch, exposes them as
 * DateTime properties, and tests a moment against that window. Its own fields travel as a nested
 * message under key 3 of the base Requirement data, and _rwself chooses between the base path and
 * the own-field path in both ReadKey and Write.
 */
namespace com.torvinex.pangolin.config
{
  using System;
  using raksha;

  public class DateTimeRequirement : Requirement
  {
    /// <summary>
    /// Milliseconds after the epoch, so 0 stands for the epoch itself. Write emits it even when it
    /// is 0.
    /// </summary>
    public long StartDateMsecs;

    public long EndDateMsecs;


    public DateTimeRequirement()
      : base()
    {
    }

    public DateTimeRequirement(RakshaRoot root)
      : base(root)
    {
    }

    public DateTime StartDate
    {
      get
      {
        return RakshaConstants.Epoch.AddMilliseconds(this.StartDateMsecs);
      }
      set
      {
        // The cast truncates any fractional millisecond, so a value 1500.7 ms after the epoch is
        // stored as 1500.
        this.StartDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
      }
    }

    public DateTime EndDate
    {
      get
      {
        return RakshaConstants.Epoch.AddMilliseconds(this.EndDateMsecs);
      }
      set
      {
        this.EndDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
      }
    }

    /// <summary>
    /// True only while this instance's own nested message is being read or written. ReadKey and
    /// Write calls made in that time take the own-field code.
    /// </summary>
    private bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // if this class is being read
      if (_rwself)
      {
        // switch for known fields
        switch (_key)
        {
          case 1:
            this.StartDateMsecs = _input.ReadLong();
            break;
          case 2:
            this.EndDateMsecs = _input.ReadLong();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if (_key == 3)
      {
        // Set before ReadObject(this) so that a ReadKey call made during it takes the own-field
        // switch instead of entering this branch again. It is cleared once ReadObject returns.
        _rwself = true;
        _input.ReadObject(this);
        _rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // if parent class is writing this instance
      if (!_rwself)
      {
        base.Write(_output);
        _rwself = true;
        _output.Write(3, this, true);
        _rwself = false;
        return;
      }

      _output.Write(1, this.StartDateMsecs);
      _output.Write(2, this.EndDateMsecs);
    }

    public bool ContainsDate(DateTime dt)
    {
      // Inclusive at both ends. If StartDate is later than EndDate, no moment matches.
      return this.StartDate <= dt && dt <= this.EndDate;
    }
  }
}
