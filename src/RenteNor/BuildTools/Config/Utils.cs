/*
 * Provides an extension that upper-cases a string's first character, e.g. "abc" becomes "Abc", and
 * maps null or empty input to an empty string.
 */
using UnityEngine;

namespace RenteNor.BuildTools.Config
{
  public static class Utils
  {
    public static string Capitialize(this string s)
    {
      if (string.IsNullOrEmpty(s))
      {
        return string.Empty;
      }

      return char.ToUpper(s[0]) + s.Substring(1);
    }
  }
}
