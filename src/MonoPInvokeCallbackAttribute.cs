/*
 * Attribute whose constructor takes a Type and ignores it, storing nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
  public MonoPInvokeCallbackAttribute (Type type) {
    }
}
