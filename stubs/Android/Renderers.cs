// Stands in for Xamarin.Forms.Platform.Android (renderers), which no registry here serves.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element
        {
            get { return Element; }
        }

        public void SetElement(VisualElement element)
        {
            TView oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }
    }

    /// <summary>Shows a Label in a TextView that follows the label's text.</summary>
    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new TextView(Forms.Context));
                }
                Control.SetText(e.NewElement.Text, TextView.BufferType.Normal);
                e.NewElement.PropertyChanged += OnElementPropertyChanged;
            }
        }

        private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Text changes reach the TextView in this stub; the Xamarin.Forms renderer also
            // applies font, colour, alignment and formatted text.
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                Control.SetText(Element.Text, TextView.BufferType.Normal);
            }
        }
    }

    public static class Platform
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> m_renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>The renderer made for the element when its page was shown, or null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            m_renderers.TryGetValue(element, out IVisualElementRenderer renderer);
            return renderer;
        }

        /// <summary>Makes the registered renderer of the element, once, and hands it the element.</summary>
        internal static void CreateRenderer(VisualElement element)
        {
            if (GetRenderer(element) != null)
            {
                return;
            }
            Type rendererType = Internals.Registrar.Registered.GetHandlerType(element.GetType());
            // With no renderer registered for the type, none is made in this stub; Xamarin.Forms
            // on Android falls back to a default renderer.
            if (rendererType == null)
            {
                return;
            }
            IVisualElementRenderer renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType);
            m_renderers.Add(element, renderer);
            renderer.SetElement(element);
        }
    }
}
