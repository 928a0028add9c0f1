/*
 * Horizontal placement choices; numbering starts at 1, so the default 0 names no member.
 */
namespace GARRITRO
{
public enum HorizontalAlignment
{
    Left = 1,
    Right = 2,
    Stretch = 3,
    Center = 4,
}
}
