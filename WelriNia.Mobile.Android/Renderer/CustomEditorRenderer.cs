/*
 * Styles a CustomEditor's native multi-line text view. When IsCurvedCornersEnabled is set, it
 * replaces the background with a rounded rectangle filled with BackgroundColor and outlined with
 * BorderColor. It always sets 12-dip left and right padding and keeps the existing vertical
 * padding.
 */
using System;
using WelriNia.Mobile.Droid;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Content;
using WelriNia.Mobile.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomEditor), typeof(CustomEditorRenderer))]
namespace WelriNia.Mobile.Droid
{
    public class CustomEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var element = (CustomEditor)Element;
                if(element.IsCurvedCornersEnabled)
                {
                    GradientDrawable gd = new GradientDrawable();
                    gd.SetShape(ShapeType.Rectangle);
                    gd.SetColor(element.BackgroundColor.ToAndroid());
                    // BorderWidth is passed as the stroke width in pixels without dip conversion.
                    gd.SetStroke(element.BorderWidth, element.BorderColor.ToAndroid());
                    // CornerRadius is given in dips. For example, a radius of 8 at a density of
                    // 2.0 becomes 16 px.
                    gd.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(element.CornerRadius)));
                    // Replacing the background also removes the platform's default underline for
                    // the text field.
                    Control.SetBackground(gd);
                }
                // This runs whether or not the corners are curved. Top and bottom padding are read
                // back from the control, so only left and right change.
                Control.SetPadding(
                    (int)DpToPixels(this.Context, Convert.ToSingle(12)),
                    Control.PaddingTop,
                    (int)DpToPixels(this.Context, Convert.ToSingle(12)),
                    Control.PaddingBottom);
            }
        }
        public static float DpToPixels(Context context, float valueInDP)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDP, metrics);
        }
    }
}
