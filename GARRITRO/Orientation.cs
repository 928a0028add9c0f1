/*
 * Two layout directions, numbered from 1 so the default 0 names neither.
 */
namespace GARRITRO
{
public enum Orientation
{
    Vertical = 1,
    Horizontal = 2,
}
}
