/*
 * Declares a two-value enum that tells a height apart from a width.
 */
namespace Quest.Tuning.Common.Presentation.FrameworkControls
{
    public enum SizeType { Height, Width }
}
