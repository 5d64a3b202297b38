/*
 * Marker attribute with no members, usable only on classes and not inherited.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class NetSerializableAttribute : Attribute
{
}
