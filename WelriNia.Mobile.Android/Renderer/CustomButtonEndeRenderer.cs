/*
 * Renders a CustomButtonEnde as an Android button. Its left compound drawable is the image named
 * by CustomImage, scaled to a 32-dip square, and its padding comes from the element's
 * InnenAbstand. GetScaleDrawable and DipToPx work the same way as in the Artikelgruppe renderer.
 */
using System;
using WelriNia.Mobile.Droid;
using WelriNia.Mobile.Utility;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(CustomButtonEnde), typeof(CustomButtonEndeRenderer))]
namespace WelriNia.Mobile.Droid
{
    public class CustomButtonEndeRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var element = (CustomButtonEnde)Element;
                var width = Convert.ToInt32(element.WidthRequest);
                if(Convert.ToInt32(element.HeightRequest) > width)
                {
                    width = Convert.ToInt32(element.HeightRequest);
                }

                width = 32;

                // The image is loaded every time, with no condition, and no colour filter is
                // applied, so it keeps its own colours.
                var imageDrawable = GetScaleDrawable(ResourceManager.GetDrawable(Resources, element.CustomImage), width, width);
                Control.SetCompoundDrawables(imageDrawable, null, null, null);
                // InnenAbstand is read only when the element is attached.
                element.Padding = element.InnenAbstand;
            }
        }
        private Drawable GetScaleDrawable(Drawable drawable, int width, int height)
        {
        	var image = new ScaleDrawable(drawable, GravityFlags.Top, DipToPx(width), DipToPx(height)).Drawable;
        	// Bounds are in pixels. For example, 32 dip at a density of 3.0 gives a 96 px square.
        	image.SetBounds(0, 0, DipToPx(width), DipToPx(height));
        	return image;
        }
        private int DipToPx(int dip)
        {
            return Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, dip, Forms.Context.Resources.DisplayMetrics));
        }
    }
}
