/*
 * Mutable data holder for a showroom's postal address and map position, with every field kept as a
 * string.
 */
namespace Obsalin
{
  public class OlxShowroomAddress
  {
    public string Pincode { get; set; }

    public string addressLine1 { get; set; }

    public string addressLine2 { get; set; }

    public string locality { get; set; }

    public string city { get; set; }

    public string state { get; set; }

    /// <summary>
    /// Coordinates are strings, so numeric parsing falls to callers.
    /// </summary>
    public string latitude { get; set; }

    public string longitude { get; set; }

    public OlxShowroomAddress()
    {
    }
  }
}
