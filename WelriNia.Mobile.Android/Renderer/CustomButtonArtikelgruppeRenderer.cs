/*
 * Draws a CustomButtonArtikelgruppe as a native Android button that can show a tinted icon on its
 * left. When an element is attached, the image named by CustomImage is loaded, scaled to a 48-dip
 * square and tinted with CustomImageColor. It is then set as the left compound drawable, and the
 * padding is fixed at 10 on every side. DipToPx turns dip sizes into pixels for the current screen
 * density.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using WelriNia.Mobile.Droid;
using WelriNia.Mobile.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(CustomButtonArtikelgruppe), typeof(CustomButtonArtikelgruppeRenderer))]
namespace WelriNia.Mobile.Droid
{
    public class CustomButtonArtikelgruppeRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var element = (CustomButtonArtikelgruppe)Element;
                var width = Convert.ToInt32(element.WidthRequest);
                if (Convert.ToInt32(element.HeightRequest) > width)
                {
                    width = Convert.ToInt32(element.HeightRequest);
                }

                width = 48;
                // With a null CustomImage no icon is set and the button shows text only.
                if (element.CustomImage != null)
                {
                    var imageDrawable = GetScaleDrawable(ResourceManager.GetDrawable(Resources, element.CustomImage), width, width);
                    // SrcAtop keeps the image's alpha but replaces its colours, so an icon on a
                    // transparent background becomes a solid shape in CustomImageColor.
                    imageDrawable.SetColorFilter(element.CustomImageColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
                    // SetCompoundDrawables draws the icon at its own bounds, which is why
                    // GetScaleDrawable sets them explicitly.
                    Control.SetCompoundDrawables(imageDrawable, null, null, null);
                }
                element.Padding = new Thickness(10, 10, 10, 10);
            }
        }
        private Drawable GetScaleDrawable(Drawable drawable, int width, int height)
        {
            // Returns the drawable wrapped inside the ScaleDrawable rather than the wrapper
            // itself, so the visible size comes from SetBounds below.
            var image = new ScaleDrawable(drawable, GravityFlags.Top, DipToPx(width), DipToPx(height)).Drawable;
            image.SetBounds(0, 0, DipToPx(width), DipToPx(height));
            return image;
        }
        /// <summary>
        /// Example: at a display density of 1.5, 48 dip becomes 72 px. Convert.ToInt32 rounds to
        /// the nearest integer.
        /// </summary>
        private int DipToPx(int dip)
        {
            return Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, dip, Forms.Context.Resources.DisplayMetrics));
        }
    }
}
