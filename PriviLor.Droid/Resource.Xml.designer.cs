#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("PriviLor.Droid.Resource", IsApplication=true)]

namespace PriviLor.Droid
{
	
	
	/// <summary>
	///  This appears to be a declaration of resources IDs for Xamarin.Android
	/// </summary>
	public partial class Resource
	{
		
		public partial class Styleable
		{
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
		
		public class Xml
		{
			// aapt resource value: 0x7F0F0000
			public const int file_paths = 2131689472;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
}
#pragma warning restore 1591
