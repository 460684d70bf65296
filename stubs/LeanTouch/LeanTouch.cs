// Stand-in for the Lean Touch plug-in: only its namespace, which PaytmController imports and does not use.
namespace Lean.Touch
{
    internal static class LeanPlaceholder
    {
    }
}
