/*
 * A label styled as a link, in italic bold blue at size 12 without wrapping, that carries bindable
 * link type, base address and country values.
 */
using PriviLor.Shared;
using Xamarin.Forms;

namespace PriviLor.ExtendedControls
{
    public class UriLabel : Label
    {
        /// <summary>
        /// Stored as an int that defaults to 0. The LinkTypes values give the meaning of each
        /// number, with 0 as None.
        /// </summary>
        public static readonly BindableProperty LinkTypeProperty = BindableProperty.Create(propertyName: "LinkType", returnType: typeof(int), declaringType: typeof(UriLabel), defaultValue: 0);

        public static readonly BindableProperty LinkHttpProperty = BindableProperty.Create(propertyName: "LinkHttp", returnType: typeof(string), declaringType: typeof(UriLabel), defaultValue: "https://app.example");

        public static readonly BindableProperty LinkCountryProperty = BindableProperty.Create(propertyName: "LinkCountry", returnType: typeof(string), declaringType: typeof(UriLabel), defaultValue: "NZ");

        /// <summary>
        /// LinkType is not typed as this enum, so callers cast; for example, (int)LinkTypes.Phone
        /// gives 2.
        /// </summary>
        public enum LinkTypes
        {
            None = 0,
            Address = 1,
            Phone = 2,
            Url = 3,
            About = 4
        };

        public int LinkType
        {
            get { return (int)GetValue(LinkTypeProperty); }
            set { SetValue(LinkTypeProperty, value); }
        }

        public string LinkHttp
        {
            get { return (string)GetValue(LinkHttpProperty); }
            set { SetValue(LinkHttpProperty, value); }
        }

        public string LinkCountry
        {
            get { return (string)GetValue(LinkCountryProperty); }
            set { SetValue(LinkCountryProperty, value); }
        }

        public UriLabel()
        {
            // Styling is set in the constructor, so values assigned afterwards, such as from XAML,
            // override it.
            TextColor = ExpectConstants.BLUE_LINK_COLOR;
            FontAttributes = FontAttributes.Italic | FontAttributes.Bold;
            FontSize = 12;
            LineBreakMode = LineBreakMode.NoWrap;
        }
    }
}
