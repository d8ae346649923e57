/*
 * Adapts a CustomEntry's native single-line text field. It can select all text on focus, uses a
 * signed decimal number keyboard when the Forms Keyboard is Numeric, can draw a rounded bordered
 * background, and sets 12-dip horizontal padding. These settings are applied in that order when a
 * new element is attached. The background and padding steps match CustomEditorRenderer but use
 * this class's own DpToPixels.
 */
using System;
using Android.Graphics;
using WelriNia.Mobile.Droid;
using Android.Text.Method;
using WelriNia.Mobile.Utility;
using Xamarin.Forms;
using Android.Text;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Util;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
namespace WelriNia.Mobile.Droid
{
    public class CustomEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var element = (CustomEntry)Element;

                if (element.IsSelectAll)
                {
                    var entry = Control;
                    // The whole text is selected when the field gains focus, so the first
                    // keystroke replaces it.
                    entry.SetSelectAllOnFocus(true);
                }

                if (element.Keyboard == Keyboard.Numeric)
                {
                    // The two true arguments allow a sign and a decimal point, so input such as
                    // "-12.5" is accepted.
                    Control.KeyListener = DigitsKeyListener.GetInstance(true, true);
                    // The number class with the decimal flag asks the soft keyboard for digits and
                    // a decimal separator.
                    Control.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
                }


                if (element.IsCurvedCornersEnabled)
                {
                    GradientDrawable gd = new GradientDrawable();
                    gd.SetShape(ShapeType.Rectangle);
                    gd.SetColor(element.BackgroundColor.ToAndroid());
                    gd.SetStroke(element.BorderWidth, element.BorderColor.ToAndroid());
                    // The corner radius is converted from dips. For example, 10 dip at a density
                    // of 1.5 gives 15 px.
                    gd.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(element.CornerRadius)));
                    Control.SetBackground(gd);
                }

                // The 12-dip value is cast to int, which truncates. For example, 12 × 2.625 = 31.5
                // becomes 31 px.
                Control.SetPadding(
                    (int)DpToPixels(this.Context, Convert.ToSingle(12)),
                    Control.PaddingTop,
                    (int)DpToPixels(this.Context, Convert.ToSingle(12)),
                    Control.PaddingBottom);
            }
        }

        /// <summary>
        /// Multiplies the dip value by the screen density from the context's display metrics and
        /// returns the result as a float, leaving rounding to the caller.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDP)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDP, metrics);
        }

    }
}
