/*
 * Option enums for sky rendering: ambient and fog modes, reflections, color output, range and
 * space, quality levels for clouds, meshes, stars and sky, and how the moon and stars are placed.
 * Every member has an explicit value, so reordering the members keeps each one's number.
 */
using UnityEngine;

public enum TOD_AmbientType
{
    None = 0,
    Color = 1,
    Gradient = 2,
    Spherical = 3
}

public enum TOD_ColorOutputType
{
    Raw = 0,
    Dithered = 1
}

public enum TOD_ColorRangeType
{
    Auto = 0,
    HDR = 1,
    LDR = 2
}

public enum TOD_ColorSpaceType
{
    Auto = 0,
    Linear = 1,
    Gamma = 2
}

public enum TOD_FogType
{
    None = 0,
    Color = 1,
    Directional = 2,
    Height = 3
}

public enum TOD_ReflectionType
{
    None = 0,
    Cubemap = 1
}

public enum TOD_CloudQualityType
{
    Low = 0,
    Medium = 1,
    High = 2
}

public enum TOD_MeshQualityType
{
    Low = 0,
    Medium = 1,
    High = 2
}

public enum TOD_StarQualityType
{
    Low = 0,
    Medium = 1,
    High = 2
}

public enum TOD_MoonPositionType
{
    OppositeToSun = 0,
    Realistic = 1
}

public enum TOD_StarsPositionType
{
    Static = 0,
    Rotating = 1
}

public enum TOD_SkyQualityType
{
    PerVertex = 0,
    PerPixel = 1
}
