/*
 * Android renderer for FlatButton, registered through ExportRenderer, that keeps the stock button
 * drawing. Each time a Forms element is attached, it clears the native control's left and right
 * padding and keeps its top and bottom padding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AskGoogleHome;
using AskGoogleHome.Droid;
using Android.Graphics;
using Android.Content;

[assembly: ExportRenderer(typeof(AskGoogleHome.FlatButton), typeof(FlatButtonRenderer))]

namespace AskGoogleHome.Droid
{
    public class FlatButtonRenderer : ButtonRenderer
    {
        public FlatButtonRenderer()
        {
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            // The base call sets up the native Control, so the padding change must come after it;
            // Control is checked for null before use.
            base.OnElementChanged(e);

            // to remove to inner padding
            this.Control?.SetPadding(0, this.Control.PaddingTop, 0, this.Control.PaddingBottom);
        }
    }
}
