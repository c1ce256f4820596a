/*
 * Shows a bound title in a grid that can animate itself closed and open again. FadeOut fades the
 * label during the first three quarters of a 400 ms run, then shrinks HeightRequest to zero.
 * FadeIn grows the height back during the first quarter and fades the label in during the last
 * quarter. Both animations use the tallest height recorded in OnSizeAllocated. Each flips
 * ComponentCollapsed when it finishes, and that flag decides which of the two may start next.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Controls.Title
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PullDownTitle : Grid
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(PullDownTitle), string.Empty, BindingMode.OneWay);

        private const string _fadeInAnimationKey = "FadeInAnimation";
        private const string _fadeOutAnimationKey = "FadeOutAnimation";
        /// <summary>
        /// In milliseconds; with the 16 ms frame rate passed to Commit, one run is about 25 ticks.
        /// </summary>
        private const uint _animationDuration = 400;

        private bool _isFadeInAnimationRunning;
        private bool _isFadeOutAnimationRunning;
        private bool _componentCollapsed;
        private readonly object _locker = new object();

        /// <summary>
        /// Tallest allocated height so far; it is the start value for collapsing and the target for
        /// expanding. Before any size allocation it is 0, so both animations would run from 0 to 0.
        /// </summary>
        private double _heightRequest;

        public bool ComponentVisible
        {
            get
            {
                return true;
            }
        }

        public bool ComponentCollapsed
        {
            get { return _componentCollapsed; }
            set
            {
                // ComponentVisible is announced too, so the IsVisible binding made in the
                // constructor reads it again.
                _componentCollapsed = value;
                OnPropertyChanged(nameof(ComponentCollapsed));
                OnPropertyChanged(nameof(ComponentVisible));
            }
        }

        public PullDownTitle()
        {
            InitializeComponent();

            TitleLabel.SetBinding(Label.TextProperty, new Binding("Title", source: this));
            SetBinding(IsVisibleProperty, new Binding("ComponentVisible", source: this));
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public void FadeOut()
        {
            // Returns early while collapsed or mid-fade-out, so repeated calls do not restart the
            // animation.
            if (_isFadeOutAnimationRunning || ComponentCollapsed) return;

            lock (_locker)
            {
                _isFadeOutAnimationRunning = true;
            }

            var parent = new Animation();

            var fadeOutLabel = new Animation(x => TitleLabel.Opacity = x, 1, 0);
            var collapseHostPanel = new Animation(x => HeightRequest = x, _heightRequest, 0);

            // With 400 ms, the label fades over 0–300 ms and the height collapses over 300–400 ms.
            parent.Add(0, 0.75, fadeOutLabel);
            parent.Add(0.75, 1, collapseHostPanel);
            // The finish callback is the only place the state flips, so FadeIn stays blocked until
            // the collapse has completed.
            parent.Commit(this, _fadeOutAnimationKey, 16, _animationDuration, Easing.Linear,
                (v, c) =>
                {
                    _isFadeOutAnimationRunning = false;
                    ComponentCollapsed = true;
                });
        }

        public void FadeIn()
        {
            if (_isFadeInAnimationRunning || !ComponentCollapsed) return;

            lock (_locker)
            {
                _isFadeInAnimationRunning = true;
            }

            var parent = new Animation();

            var expandHostPanel = new Animation(x => HeightRequest = x, 0, _heightRequest);
            var fadeInLabel = new Animation(x => TitleLabel.Opacity = x, 0, 1);

            // The height grows over 0–100 ms, the label stays transparent until 300 ms, and it
            // fades in over the last 100 ms.
            parent.Add(0, 0.25, expandHostPanel);
            parent.Add(0.75, 1, fadeInLabel);
            parent.Commit(this, _fadeInAnimationKey, 16, _animationDuration, Easing.Linear,
                (v, c) =>
                {
                    _isFadeInAnimationRunning = false;
                    ComponentCollapsed = false;
                });
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A Title change also announces ComponentVisible, so the visibility binding is
            // evaluated again.
            if (propertyName == TitleProperty.PropertyName)
            {
                OnPropertyChanged(nameof(ComponentVisible));
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Keeps the maximum, so the smaller heights allocated while collapsing do not lower
            // the target for the next expand.
            if (height > _heightRequest)
            {
                _heightRequest = height;
            }
        }
    }
}
