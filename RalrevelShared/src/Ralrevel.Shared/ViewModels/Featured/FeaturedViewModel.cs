/*
 * Feeds the featured home page from its cached data. The carousel list is copied once from the
 * cache, while the slider items and title are read from the cache on every access. Tapping an
 * external link logs it to analytics and opens it in the browser after the user service rewrites
 * it into a single sign-on redirect URL.
 */
using Autofac;
using Ralrevel.Shared.Core.ViewModel;
using Ralrevel.Shared.Models.Featured;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Services;
using System;
using Ralrevel.Shared.Services.User;
using Ralrevel.Shared.Services.Tracking;
using Ralrevel.Shared.Extensions;

namespace Ralrevel.Shared.ViewModels.Featured
{
	/// <summary>
	/// The View Model for the Featured Homepage
	/// </summary>
	public class FeaturedViewModel : BaseViewModel<FeaturedPageCacheModel>
	{
		#region Constructor

		private IUserService _userService;
		private readonly IAnalyticsService _analyticsService;

		public FeaturedViewModel(IUserService userService, IAnalyticsService analyticsService)
		{
			_userService = userService;
			_analyticsService = analyticsService;
		}

		#endregion

		/// <summary>
		/// Starts empty and stays empty until initialization copies the cached carousel items into
		/// it.
		/// </summary>
		public List<FeaturedCarouselItemPageModel> CarouselSource { get; set; } = new List<FeaturedCarouselItemPageModel>();

		public List<FeaturedSliderItemPageModel> SliderSource => CacheModel?.SliderItems;
		public ICommand ExternalLinkCommand => new Command(ExternalLinkOnTapped);
		public string SliderTitle => CacheModel?.SliderTitle;

		#region Methods

		public override Task InitializeViewModelData(object navigationData)
		{
			IsBusy = true;
			// The carousel is filled only while it is empty, so later initializations keep the
			// first list even if the cache has changed. The slider bindings are refreshed every
			// time.
			if (!CarouselSource.Any())
			{
				CarouselSource = CacheModel.CarouselItems.ToList();
				OnPropertyChanged(nameof(CarouselSource));
			}
			OnPropertyChanged(nameof(SliderSource));
			OnPropertyChanged(nameof(SliderTitle));

			IsBusy = false;

			return Task.CompletedTask;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public override string Title => "Featured";

		#endregion

		private async void ExternalLinkOnTapped(object param)
		{
			// Anything other than a string holding an absolute URI is ignored silently; for
			// example, a relative path such as "news/today" fails TryCreate with UriKind.Absolute.
			if (param is string urlString && Uri.TryCreate(urlString, UriKind.Absolute, out Uri uri))
			{
				_analyticsService.LinkClicked(Title, uri.AbsoluteUri);
				Xamarin.Forms.Device.OpenUri(new Uri(await _userService.RedirectUrlWithSso(typeof(FeaturedViewModel), uri.AbsoluteUri)));
			}
		}
	}
}
