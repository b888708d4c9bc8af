/*
 * Nested resource class whose static constructor updates Android resource ID values on first use.
 */
namespace PriviLor.Droid {
    public partial class Resource {

        public partial class Style {

            static Style() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            /// <summary>
            /// Private, so the class cannot be instantiated from outside.
            /// </summary>
            private Style() {
            }
        }
    }
}
