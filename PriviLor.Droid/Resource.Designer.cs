#pragma warning disable 1591

#region Designer generated code

using System.CodeDom.Compiler;
using Android.Runtime;
using Android.Util;

namespace PriviLor.Droid
{
	[GeneratedCode ("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		static Resource ()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
	}
}
#pragma warning restore 1591

#endregion
