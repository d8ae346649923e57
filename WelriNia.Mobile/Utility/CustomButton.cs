/*
 * Extends the Forms Button with vertical and horizontal text alignment settings. Each is kept as a
 * bindable property, so XAML, styles and bindings can set it like a built-in button property. The
 * CLR properties only forward to GetValue and SetValue.
 */
using Xamarin.Forms;

namespace WelriNia.Mobile.Utility
{
    public class CustomButton : Button
    {

        /// <summary>
        /// Defaults to TextAlignment.Start. The field name must be the property name plus Property
        /// for XAML to find it.
        /// </summary>
        public static readonly BindableProperty VerticalTextAlignmentProperty =
            BindableProperty.Create(propertyName: "VerticalTextAlignment",
                returnType: typeof(TextAlignment),
                declaringType: typeof(CustomButton),
                defaultValue: TextAlignment.Start);

        /// <summary>
        /// Vertical Text Alignment
        /// </summary>
        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }


        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(propertyName: "HorizontalTextAlignment",
                returnType: typeof(TextAlignment),
                declaringType: typeof(CustomButton),
                defaultValue: TextAlignment.Start);

        /// <summary>
        /// Horizontal Text Alignment
        /// </summary>
        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

    }
}
