/*
 * Vertical placement choices, numbered from 1 so the default 0 names no member.
 */
namespace GARRITRO
{
public enum VerticalAlignment
{
    Top = 1,
    Bottom = 2,
    Stretch = 3,
    Center = 4,
}
}
