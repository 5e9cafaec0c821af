/*
 * The direction in which the text controls lay out and move their cursor, kept apart from the
 * framework's own FlowDirection.
 */
namespace Arabic.Utils
{
    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft
    }
}
