/*
 * Creating a GestureListener attaches a processor to the element's PointerPressed event, so each
 * press captures the pointer onto that element. Dispose on the listener passes through to the
 * processor. The processor then removes the handler, clears the element's RenderTransform and
 * drops its references.
 */
using Microsoft.Maui.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;

namespace FennoVan
{
    class Gestures
    {
        /// <summary>
        /// Static, nullable slot for one listener, reachable without an instance of Gestures.
        /// </summary>
        public static GestureListener? GestureDetector;
    }

    class GestureListener
    {
        private GestureRecognizer? Recognizer;
        private ManipulationInputProcessor manipulationProcessor;

        public GestureListener(UIElement AppElement)
        {
            Recognizer = new GestureRecognizer();
            // The same element is both the target and the reference frame, and the recognizer is
            // shared with the processor.
            manipulationProcessor = new ManipulationInputProcessor(this, Recognizer, AppElement, AppElement);
        }

        public void Dispose()
        {
            if (manipulationProcessor != null)
                manipulationProcessor.Dispose();
        }

        class ManipulationInputProcessor
        {
            private GestureRecognizer? Recognizer;
            private UIElement? Element;

            public ManipulationInputProcessor(GestureListener GesturesClass, GestureRecognizer Recognizer, UIElement Target, UIElement ReferenceFrame)
            {
                this.Recognizer = Recognizer;
                Element = Target;
                // The element keeps this handler until Dispose unsubscribes it.
                Element.PointerPressed += OnPointerPressed;
            }

            private void OnPointerPressed(object sender, PointerRoutedEventArgs e)
            {
                // Any exception from capturing is caught and ignored, so a press never throws out
                // of this handler.
                try
                {
                    // Set the pointer capture to the element being interacted with.
                    Element.CapturePointer(e.Pointer);
                }
                catch
                {
                }
            }

            public void Dispose()
            {
                // Element is nulled below, so a second Dispose call skips this block.
                if (Element != null)
                {
                    Element.PointerPressed -= OnPointerPressed;
                    Element.RenderTransform = null;
                    Element = null;
                }

                if (Recognizer is not null)
                {
                    Recognizer = null;
                }
            }
        }
    }
}
