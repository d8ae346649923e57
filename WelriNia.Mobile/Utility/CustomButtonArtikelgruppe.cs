/*
 * Extends the Forms Button with an image identifier string and a color for that image. Both are
 * bindable properties, so XAML, styles and bindings can set them, and the CLR properties just
 * forward to GetValue and SetValue.
 */
using Xamarin.Forms;

namespace WelriNia.Mobile.Utility
{
    public class CustomButtonArtikelgruppe : Button
    {
        /// <summary>
        /// Registered with this class as owner, so it is separate from the like-named property on
        /// CustomButtonEnde.
        /// </summary>
        public static readonly BindableProperty CustomImageProperty =
            BindableProperty.Create(propertyName: "CustomImage",
                returnType: typeof(string),
                declaringType: typeof(CustomButtonArtikelgruppe),
                defaultValue: "");

        /// <summary>
        /// Bindable property for a custom image to show
        /// </summary>
        public string CustomImage
        {
            get { return (string)GetValue(CustomImageProperty); }
            set { SetValue(CustomImageProperty, value); }
        }


        /// <summary>
        /// Color.Default is the Forms marker for an unset color, not a concrete RGB value.
        /// </summary>
        public static readonly BindableProperty CustomImageColorProperty =
            BindableProperty.Create(propertyName: "CustomImageColor",
                returnType: typeof(Color),
                declaringType: typeof(CustomButtonArtikelgruppe),
                defaultValue: Color.Default);

        /// <summary>
        /// Bindable property for the color of the custom image
        /// </summary>
        public Color CustomImageColor
        {
            get { return (Color)GetValue(CustomImageColorProperty); }
            set { SetValue(CustomImageColorProperty, value); }
        }
    }
}
