/*
 * A tab page for the featured view model. On each size change it sizes a carousel to fill the page
 * below the countdown control. A handler scrolls the content to the end of the featured slider,
 * and a helper builds a second copy of the page's XAML content.
 */
using Ralrevel.Shared.Controls.Countdown;
using Ralrevel.Shared.Controls.FeaturedSlider;
using Ralrevel.Shared.Core.Pages;
using Ralrevel.Shared.Extensions;
using Ralrevel.Shared.ViewModels.Featured;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ralrevel.Shared.Views.Featured
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeaturedPage : BaseTabPage<FeaturedViewModel>
    {
        private FeaturedPage FeaturedPageWrapper;
        private Ralrevel.Shared.Controls.Title.PullDownTitle PullDownTitle;
        private ParentScrollView ContentScroll;
        private Ralrevel.Shared.Controls.Carousel.Carousel featuredCarousel;
        private Ralrevel.Shared.Controls.FeaturedSlider.FeaturedSlider featuredSlider;
        private CountdownControl countdownComponent;

        public FeaturedPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetFeaturedCarouselHeight(height);
        }

        /// <summary>
        /// Set the height of the Featured Carousel as 
        /// PageHeight -  Height of Navigation Menu - Height of Date Header below
        /// to build scrollable page effect
        /// </summary>
        private void SetFeaturedCarouselHeight(double pageHeight)
        {
            // Skips passes where the height is not positive, so the carousel is never given a zero
            // or negative height.
            if (pageHeight > 0)
            {
                // For example, a page height of 800 with a countdown height of 120 gives 800 - 120
                // - 41 = 639.
                featuredCarousel.HeightRequest = pageHeight - countdownComponent.Height - 41;
            }
        }

        void ScrollBottom(System.Object sender, System.EventArgs e)
        {
            // The scroll task is not awaited, so the handler returns before the animation
            // finishes.
            ContentScroll.ScrollToAsync(featuredSlider, ScrollToPosition.End, true);
        }

        private object LoadContentSlideTemplate()
        {
            var pageContent = Content;
            // Parsing the XAML again replaces Content with a new tree. The original is saved first
            // and put back afterwards, so only the new copy is returned as the slide.
            this.LoadFromXaml(typeof(FeaturedPage));
            var slide = Content;
            Content = pageContent;
            return slide;
        }
    }
}
