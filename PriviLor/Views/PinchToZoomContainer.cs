using System;
using Xamarin.Forms;

namespace PriviLor.Views
{
    /// <summary>
    /// Holds the one view it is given, such as an attachment's image, and zooms it by pinching:
    /// the view scales about the point being pinched, never below its normal size, and keeps its
    /// zoom when the pinch ends, so the next pinch goes on from there.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        public PinchToZoomContainer()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                // Scale and translation are taken from the view's top left corner.
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // e.Scale is the change since the last update; ScaleOrigin is a fraction of this
                // container's size.
                double scale = Math.Max(1, Content.Scale * e.Scale);
                Content.TranslationX = Translation(Content.TranslationX, e.ScaleOrigin.X * Width - Content.X, scale, Content.Width);
                Content.TranslationY = Translation(Content.TranslationY, e.ScaleOrigin.Y * Height - Content.Y, scale, Content.Height);
                Content.Scale = scale;
            }
        }

        /// <summary>
        /// The translation along one axis that keeps the pinched point where it is, held so that the
        /// zoomed view still covers its normal place.
        /// </summary>
        private double Translation(double translation, double point, double scale, double size)
        {
            double moved = point - (point - translation) * scale / Content.Scale;
            return Math.Min(0, Math.Max(size * (1 - scale), moved));
        }
    }
}
