// Stand-in for Microsoft.Expression.Media.ArrowOrientation from the Blend SDK (Microsoft.Expression.Drawing),
// which no package registry here serves: the direction a block arrow points.
namespace Microsoft.Expression.Media
{
    public enum ArrowOrientation
    {
        Left,
        Right,
        Up,
        Down
    }
}
