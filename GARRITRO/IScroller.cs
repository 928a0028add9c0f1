/*
 * Contract for objects bound to a ScrollContainer through a settable ScrollContainer property.
 */
using Sys;

namespace GARRITRO
{
public interface IScroller
{
    ScrollContainer ScrollContainer
    {
        get;
        set;
    }

}
}
