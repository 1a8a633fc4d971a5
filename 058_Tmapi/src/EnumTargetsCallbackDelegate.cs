/*
 * Handler shape called with one Target and returning an int.
 */
namespace Tmapi
{
    public delegate int EnumTargetsCallbackDelegate(Target target);
}
