/*
 * Sets the inherited circle paint to one fixed color, copying alpha, red, green and blue from
 * either an Android or a System.Drawing color.
 */
using Colors = System.Drawing.Color;
using AColors = Android.Graphics.Color;

namespace Utils.Customdrawables
{
    class ColorCircleDrawable : AdaptiveCircleDrawable
    {
        public ColorCircleDrawable(AColors color)
        {
            MPaint.SetARGB(color.A,color.R,color.G,color.B);
        }

        public ColorCircleDrawable(Colors color)
        {
            MPaint.SetARGB(color.A, color.R, color.G, color.B);
        }
    }
}
