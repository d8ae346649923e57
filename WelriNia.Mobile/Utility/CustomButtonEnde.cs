/*
 * Extends the Forms Button with a Thickness named InnenAbstand and an image identifier string.
 * Both are bindable properties, so XAML, styles or bindings can set them, and the wrappers only
 * forward to the property store.
 */
using Xamarin.Forms;

namespace WelriNia.Mobile.Utility
{
    public class CustomButtonEnde : Button
    {

         /// <summary>
         /// Defaults to zero on all four sides. Thickness is a struct, so each button holds its own
         /// copy of the value.
         /// </summary>
         public static readonly BindableProperty InnenAbstandProperty =
            BindableProperty.Create(propertyName: "InnenAbstand",
                returnType: typeof(Thickness),
                declaringType: typeof(CustomButtonEnde),
                defaultValue: new Thickness(0));

        /// <summary>
        /// Bindable property for Padding
        /// </summary>
        public Thickness InnenAbstand
        {
            get { return (Thickness)GetValue(InnenAbstandProperty); }
            set { SetValue(InnenAbstandProperty, value); }
        }


        public static readonly BindableProperty CustomImageProperty =
            BindableProperty.Create(propertyName: "CustomImage",
                returnType: typeof(string),
                declaringType: typeof(CustomButtonEnde),
                defaultValue: "");

        /// <summary>
        /// Bindable property for a custom image to show
        /// </summary>
        public string CustomImage
        {
            get { return (string)GetValue(CustomImageProperty); }
            set { SetValue(CustomImageProperty, value); }
        }
    }
}
