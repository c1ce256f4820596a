/*
 * Base for view models bound to a cache model type TM. The constructor resolves IApplicationState
 * from App.Container. CacheModel stays null until LoadCacheModel is called, and Navigation stays
 * null until InjectNavigationService is called. SetProperty is the change-notification helper that
 * derived properties such as IsBusy use.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Ralrevel.Shared.Core.ApplicationState;
using Ralrevel.Shared.Core.Caching.Interface;
using Ralrevel.Shared.Core.Caching.Models;
using Ralrevel.Shared.Core.ViewModel.Interface;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.ViewModel
{
    public abstract class BaseViewModel<TM> : BindableObject, IViewModel where TM : BaseCacheModel
    {
        protected TM CacheModel;
        protected readonly IApplicationState ApplicationState;
        protected INavigablePage Navigation;
        private bool _isBusy;

        protected BaseViewModel()
        {
            ApplicationState = App.Container.Resolve<IApplicationState>();
        }

        public void InjectNavigationService(INavigablePage navigablePage)
        {      
            Navigation = navigablePage;
        }
        
        public void LoadCacheModel()
        {
            CacheModel = App.Container.Resolve<ICacheStrategy>().GetModel<TM>();
        }

        public virtual Task InitializeViewModelData(object navigationData)
        {
            // The default returns an already completed task, so derived classes override it only
            // when they need to load data.
            return Task.FromResult(false);
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", System.Action onChanged = null)
        {
            // Equal values return false without raising PropertyChanged, so setting IsBusy to true
            // twice notifies only once.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            // onChanged runs after the field is updated but before PropertyChanged is raised.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public virtual void RegisterEvents()
        {
        }

        public virtual void DeregisterEvents()
        { 
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public virtual string Title
        {
            get => string.Empty;
        }

        ICommand RightActionItemCommand
        {
            // A new Command is created on each read of the property.
            get { return new Command(async () => await RightActionItemTapped()); }
        }

        async Task RightActionItemTapped()
        {
            var url = "https://play.google.com/store/apps/details?id=com.example.mobileapp&hl=en_US";
            // Starts from the Android store link, switches to the iOS link when running on iOS,
            // and then passes the link to the system share sheet.
            if (Device.RuntimePlatform == Device.iOS)
            {
                url = "https://itunes.apple.com/us/app/example-app/id0000000000?l=es&mt=8";
            }
            
            await Share.RequestAsync(new ShareTextRequest{Uri = url, Title = "Example App"});
        }
    }
}
