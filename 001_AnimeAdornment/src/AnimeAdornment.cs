using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;


namespace AnimeAdornment
{
    /// <summary>
    /// AnimeAdornment shows a semi-transparent image in the lower right-hand corner of the editor window
    /// </summary>
    class AnimeAdornment
    {

        Image _image;
        IWpfTextView _view;
        IAdornmentLayer _adornmentLayer;

        /// <summary>
        /// Loads the image and attaches event handlers to the viewport size changed events that
        /// place the image in the lower right-hand corner of the TextView via the adornment layer
        /// </summary>
        public AnimeAdornment(IWpfTextView view)
        {
            _view = view;

            _image = new Image();

            _image.Stretch = Stretch.Uniform;
            _image.StretchDirection = StretchDirection.Both;
            _image.Opacity = 0.5;
            RenderOptions.SetBitmapScalingMode(_image, BitmapScalingMode.HighQuality);

            BitmapImage src = new BitmapImage();

            src.BeginInit();
            src.UriSource = new Uri(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Visual Studio 2010", "adornment.png"));
            // OnLoad reads the whole file during EndInit. That lets Freeze succeed, and the bitmap
            // never depends on the file staying readable afterwards.
            src.CacheOption = BitmapCacheOption.OnLoad;
            src.EndInit();
            src.Freeze();

            _image.Source = src;

            // This string must match the Name attribute on the layer definition in
            // AnimeAdornmentFactory, or the layer will not be found.
            _adornmentLayer = view.GetAdornmentLayer("AnimeAdornment");
           
            _view.ViewportHeightChanged += delegate { onSizeChange(); };
            _view.ViewportWidthChanged += delegate { onSizeChange(); };
            
        }

        public void onSizeChange()
        {
            // Clearing first stops the same image being added twice. It also leaves nothing shown
            // when the narrow-window check returns early.
            _adornmentLayer.RemoveAllAdornments();

            // Below 200 pixels wide, the image stays hidden until a later resize passes this
            // check.
            if (_view.ViewportWidth < 200)
                return;


            // The image is half the viewport width, capped at 384. A 600-wide viewport gives 300,
            // and a 1000-wide viewport gives 384.
            _image.Width = Math.Min(_view.ViewportWidth / 2, 384);
            // Measuring gives the size at the new width now; ActualWidth and ActualHeight change
            // only at the next layout pass.
            _image.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(_image, _view.ViewportRight - _image.DesiredSize.Width - 30);
            Canvas.SetTop(_image, _view.ViewportBottom - _image.DesiredSize.Height - 30);

            // ViewportRelative keeps the image fixed in the corner while the text scrolls
            // underneath it.
            _adornmentLayer.AddAdornment(AdornmentPositioningBehavior.ViewportRelative, null, null, _image, null);
        }
    }
}
