/*
 * Makes the editor re-measure its size on every text change, so its height can follow the text.
 */
using Xamarin.Forms;

namespace PriviLor.ExtendedControls
{
    public class AutoGrowEditor : Editor
    {
        public AutoGrowEditor() : base()
        {
            this.TextChanged += AutoGrowEditor_TextChanged;
        }

        private void AutoGrowEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.InvalidateMeasure();
        }
    }
}
