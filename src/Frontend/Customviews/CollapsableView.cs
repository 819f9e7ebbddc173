/*
 * Exposes a view's DoCollapsable instance through one read-only property.
 */
namespace Frontend.Customviews
{
    public interface CollapsableView
    {
        DoCollapsable DoCollapsable { get; }
    }
}
