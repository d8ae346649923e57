/*
 * Aligns a CustomButton's text on Android according to its HorizontalTextAlignment and
 * VerticalTextAlignment, and sets a fixed padding of 10 on each side. ToGravityFlags maps each
 * Forms alignment to one Android gravity flag per axis and combines the two flags.
 */
using Android.Views;
using WelriNia.Mobile.Droid;
using WelriNia.Mobile.Utility;
using Xamarin.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(CustomButton), typeof(CustomButtonRenderer))]
namespace WelriNia.Mobile.Droid
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var element = (CustomButton)Element;
                Control.Gravity =ToGravityFlags(element.HorizontalTextAlignment,element.VerticalTextAlignment);
                // The native SetPadding takes raw pixels, not dips, so this padding looks smaller
                // on denser screens.
                Control.SetPadding(10, 10, 10, 10);
            }
        }

        /// <summary>
        /// Start maps to Left and Top rather than to a relative Start gravity, so the horizontal
        /// mapping does not flip for right-to-left layouts.
        /// </summary>
        public static GravityFlags ToGravityFlags(TextAlignment HorizontalTextAlignment,TextAlignment VerticalTextAlignment)
        {
            GravityFlags horizontalgravityFlag;
            GravityFlags verticalgravityFlags;

            if (HorizontalTextAlignment == TextAlignment.Center)
            {
                horizontalgravityFlag = GravityFlags.CenterHorizontal;
            }
            else if (HorizontalTextAlignment == TextAlignment.End)
            {
                horizontalgravityFlag = GravityFlags.Right;
            }
            else
            {
                // Start, and any value other than Center or End, ends up here.
                horizontalgravityFlag = GravityFlags.Left;
            }

            if (VerticalTextAlignment == TextAlignment.Center)
            {
                verticalgravityFlags = GravityFlags.CenterVertical;
            }
            else if (VerticalTextAlignment == TextAlignment.End)
            {
                verticalgravityFlags = GravityFlags.Bottom;
            }
            else
            {
                verticalgravityFlags = GravityFlags.Top;
            }

            // Example: Center horizontally with End vertically gives CenterHorizontal | Bottom,
            // which centres the text along the bottom edge.
            return horizontalgravityFlag | verticalgravityFlags;
        }
    }
}
