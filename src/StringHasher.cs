/// <summary>
/// Computes a 32-bit FNV-1a hash over a string's UTF-16 chars, giving 0 for null and 2166136261 for
/// empty.
/// </summary>
internal sealed class StringHasher
{
  internal static uint ComputeStringHash(string s)
  {
    uint num = 0;
    if (s != null)
    {
      num = 2166136261U;
      for (int index = 0; index < s.Length; ++index)
        num = (s[index] ^ num) * 16777619U;
    }
    return num;
  }
}
