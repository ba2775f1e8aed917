using System.Windows.Media;
using System.Windows.Media.Effects;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The brushes and effects the dialogs share: grid headers, sub-headers and the glow that
    /// marks invalid input.
    /// </summary>
    public static class ABPDMediaResources
    {
        /// <summary>
        /// The red glow around a control whose input is invalid.
        /// </summary>
        public static readonly BitmapEffect ogbeError = CreateErrorEffect();

        /// <summary>
        /// The background of grid headers: light to darker blue, top to bottom.
        /// </summary>
        public static readonly LinearGradientBrush lgbGridHeader = CreateGridHeaderBrush();

        /// <summary>
        /// The foreground of sub-headers.
        /// </summary>
        public static readonly SolidColorBrush scbSubHeaderForeground = CreateFrozen(new SolidColorBrush(Color.FromRgb(0x1F, 0x3A, 0x68)));

        /// <summary>
        /// Creates the error glow: a red shadow without offset, since WPF still draws a drop
        /// shadow bitmap effect but draws no outer glow one.
        /// </summary>
        private static BitmapEffect CreateErrorEffect()
        {
            DropShadowBitmapEffect effect = new DropShadowBitmapEffect();
            effect.Color = Colors.Red;
            effect.ShadowDepth = 0;
            effect.Softness = 0.4;
            effect.Opacity = 0.9;
            effect.Freeze();
            return effect;
        }

        /// <summary>
        /// Creates the grid header brush.
        /// </summary>
        private static LinearGradientBrush CreateGridHeaderBrush()
        {
            LinearGradientBrush brush = new LinearGradientBrush(Color.FromRgb(0xF3, 0xF7, 0xFD), Color.FromRgb(0xC5, 0xD6, 0xEE), 90.0);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// Freezes a brush so all dialogs can share it.
        /// </summary>
        private static SolidColorBrush CreateFrozen(SolidColorBrush brush)
        {
            brush.Freeze();
            return brush;
        }
    }
}
