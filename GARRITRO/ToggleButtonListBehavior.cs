/*
 * Two list modes named after radio and checkbox lists, numbered from 1.
 */
namespace GARRITRO
{
public enum ToggleButtonListBehavior
{
    RadioButtonList = 1,
    CheckboxButtonList = 2,
}
}
