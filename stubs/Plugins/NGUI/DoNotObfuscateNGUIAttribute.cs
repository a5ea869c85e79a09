// Stand-in for NGUI's DoNotObfuscateNGUI attribute (third-party UI plug-in).
using System;

[AttributeUsage(AttributeTargets.All, Inherited = false)]
public sealed class DoNotObfuscateNGUIAttribute : Attribute
{
}
