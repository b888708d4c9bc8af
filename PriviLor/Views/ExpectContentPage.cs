/*
 * A base page that asks for confirmation before leaving while changes are pending. A system back
 * press shows a Yes/No alert and pops the page only on Yes. Each appearance assigns
 * CheckOnBackTapped to CustomBackButtonAction, and that path also requires
 * EnableBackButtonOverride. Subclasses override HasPendingChanges to decide when prompting
 * applies.
 */
using System;
using Xamarin.Forms;

namespace PriviLor.Views
{
    public class ExpectContentPage : ContentPage
    {
        /// <summary>
        /// Defaults to false and only gates CheckOnBackTapped; OnBackButtonPressed ignores it.
        /// </summary>
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
            BindableProperty.Create("EnableBackButtonOverride", typeof(bool), typeof(ExpectContentPage), false, BindingMode.TwoWay);

        public Action CustomBackButtonAction { get; set; }

        public bool EnableBackButtonOverride
        {
            get { return (bool)GetValue(EnableBackButtonOverrideProperty); }
            set { SetValue(EnableBackButtonOverrideProperty, value); }
        }

        /// <summary>
        /// Nothing happens unless both conditions hold, and the page is popped with animation only
        /// after Yes.
        /// </summary>
        protected async void CheckOnBackTapped()
        {
            if (HasPendingChanges && EnableBackButtonOverride)
            {
                bool answer = await DisplayAlert(null, "Are you sure don't want to save these details?", "Yes", "No");

                if (answer)
                {
                    await Navigation.PopAsync(true);
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reassigned on every appearance, replacing any action set earlier.
            CustomBackButtonAction = CheckOnBackTapped;
        }

        protected override bool OnBackButtonPressed()
        {
            if (HasPendingChanges)
            {
                // The override must return synchronously, so the alert is queued and its answer
                // handled later.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool answer = await DisplayAlert(null, "Are you sure don't want to save these details?", "Yes", "No");
                    if (answer)
                    {
                        await Navigation.PopAsync();
                    }
                });
            }

            // With pending changes the platform's own back navigation is swallowed and the page
            // leaves only through the pop after Yes; without them back works as usual.
            return HasPendingChanges || base.OnBackButtonPressed();
        }

        /// <summary>
        /// True by default, so every back attempt prompts unless a subclass overrides this.
        /// </summary>
        protected virtual bool HasPendingChanges
        {
            get { return true; }
        }
    }
}
