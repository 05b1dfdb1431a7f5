/*
 * Declares an internal attribute whose constructor takes one name string.
 */
using System;

internal class LookupNameAttribute : Attribute
{
  public LookupNameAttribute(string name)
  {
  }
}
