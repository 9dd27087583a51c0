/*
 * On a failed named lookup: fall back to unnamed resolution, or fail.
 */
namespace TinyIoC
{
    public enum NamedResolutionFailureActions
    {
        AttemptUnnamedResolution,
        Fail
    }
}
