/*
 * Lets a field carry one string DescriptionKey; applying it more than once per field is
 * disallowed.
 */
using System;

namespace ZenreVex.Model
{
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
  public class ActionParAttribute : Attribute
  {
    public string DescriptionKey { get; set; }
  }
}
