/*
 * Detail page that shows the lab results it is given by binding the passed list to
 * TestResultItems.
 */
using System.Collections.Generic;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    public partial class UnprocessedLabResultView : ContentPage
    {
        public UnprocessedLabResultView(List<Av_LabResult> labResults)
        {
            InitializeComponent();
            TestResultItems.ItemsSource = labResults;
        }
    }
}
