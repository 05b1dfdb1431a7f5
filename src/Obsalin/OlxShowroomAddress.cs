using System.Diagnostics;










namespace Obsalin
{
  /// <summary>
  /// Each property name is the member name that name-based binding matches, including the capital P
  /// in Pincode. Renaming or recasing one changes what gets matched.
  /// </summary>
  public class OlxShowroomAddress
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _pincode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _addressLine1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _addressLine2;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _locality;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _city;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _state;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _latitude;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _longitude;

    public string Pincode
    {
      get => this._pincode;
      set => this._pincode = value;
    }

    public string addressLine1
    {
      get => this._addressLine1;
      set => this._addressLine1 = value;
    }

    public string addressLine2
    {
      get => this._addressLine2;
      set => this._addressLine2 = value;
    }

    public string locality
    {
      get => this._locality;
      set => this._locality = value;
    }

    public string city
    {
      get => this._city;
      set => this._city = value;
    }

    public string state
    {
      get => this._state;
      set => this._state = value;
    }

    /// <summary>
    /// Coordinates stay as strings, so nothing here parses them as numbers or checks their range;
    /// any text is kept as given.
    /// </summary>
    public string latitude
    {
      get => this._latitude;
      set => this._latitude = value;
    }

    public string longitude
    {
      get => this._longitude;
      set => this._longitude = value;
    }

    public OlxShowroomAddress()
    {
    }
  }
}
