/// <summary>
/// Declares export options: face type and resolution step.
/// </summary>
internal enum SaveFormat
{
    Triangles,
    Quads
}

internal enum SaveResolution
{
    Full,
    Half,
    Quarter,
    Eighth,
    Sixteenth
}
