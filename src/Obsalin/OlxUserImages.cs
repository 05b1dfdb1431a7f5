using System.Diagnostics;










namespace Obsalin
{
  /// <summary>
  /// Lowercase and underscore names are the member names that name-based JSON or Mapster binding
  /// matches, so renaming one changes that match.
  /// </summary>
  public class OlxUserImages
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _externalId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _height;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long _id;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string _url;

    public string external_id
    {
      get => this._externalId;
      set => this._externalId = value;
    }

    public int height
    {
      get => this._height;
      set => this._height = value;
    }

    public long id
    {
      get => this._id;
      set => this._id = value;
    }

    public string url
    {
      get => this._url;
      set => this._url = value;
    }

    /// <summary>
    /// A public parameterless constructor lets serializers create an instance before setting its
    /// properties.
    /// </summary>
    public OlxUserImages()
    {
    }
  }
}
