/*
 * Marker attribute with no members, usable only on fields and not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Field, Inherited = false)]
public class NetIgnoreAttribute : Attribute
{
}
