/*
 * RegisterDependencies must run before any view model or auto-wired page is created. It builds the
 * Autofac container stored in AppContainer.Instance, which both Resolve and the auto-wiring read.
 * A page that sets AutoWireViewModel to true gets its view model from that container. That view
 * model's base constructor then resolves the dialog and navigation services through Resolve in the
 * same way.
 */
using System;
using System.Globalization;
using System.Reflection;
using Autofac;
using Xamarin.Forms;
using BrinoRen.Helpers.Contracts;
using BrinoRen.Services;
using BrinoRen.Services.ConfirmSeat;
using BrinoRen.Services.Dialog;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.GeneratePdf;
using BrinoRen.Services.GetCompanyProfile;
using BrinoRen.Services.GetGPSPassword;
using BrinoRen.Services.GetGroupDiscount;
using BrinoRen.Services.GetLocationList;
using BrinoRen.Services.GetLocationSourceDestination;
using BrinoRen.Services.GetOnlineBankingStatus;
using BrinoRen.Services.GetOnlineBankingStatusService;
using BrinoRen.Services.GetSeat;
using BrinoRen.Services.GetSeatTemplate;
using BrinoRen.Services.GetServerDate;
using BrinoRen.Services.GetTrackList;
using BrinoRen.Services.GetTraveler;
using BrinoRen.Services.GetTripList;
using BrinoRen.Services.GetVersion;
using BrinoRen.Services.Hash;
using BrinoRen.Services.OpenUrl;
using BrinoRen.Services.Payment;
using BrinoRen.Services.ReleaseAndCancelSeat;
using BrinoRen.Services.RequestProvider;
using BrinoRen.Services.SearchTicket;
using BrinoRen.Services.SearchTrip;
using BrinoRen.Services.SendMail;
using BrinoRen.Services.UpdateSeat;

namespace BrinoRen.ViewModels.Base
{
    /// <summary>
    /// Registers the services and view models, and binds each view to its view model:
    /// BrinoRen.Views.X gets BrinoRen.ViewModels.XModel (MainView -> MainViewModel).
    /// </summary>
    public static class ViewModelLocator
    {
        /// <summary>
        /// This attached property is set in a page's markup; the view model is wired only when it
        /// changes to true.
        /// </summary>
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        public static void RegisterDependencies(bool useMocks)
        {
            var builder = new ContainerBuilder();

            // Each ViewModelBase subclass in this assembly is registered as itself. This lets
            // Resolve(viewModelType) build it, with constructor parameters such as IOpenUrlService
            // supplied from the registrations below.
            builder.RegisterAssemblyTypes(typeof(ViewModelBase).GetTypeInfo().Assembly)
                .Where(t => t.IsSubclassOf(typeof(ViewModelBase)));

            // SingleInstance keeps one navigation service for the whole app. The other services
            // use Autofac's default, a new instance on each resolve.
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<DialogService>().As<IDialogService>();
            builder.RegisterType<RequestProvider>().As<IRequestProvider>();
            builder.RegisterType<Md5Encrypt>().As<IMd5Encrypt>();
            builder.RegisterType<Sha1Encrypt>().As<ISha1Encrypt>();
            builder.RegisterType<GenerateHashService>().As<IGenerateHashService>();
            builder.RegisterType<OpenUrlService>().As<IOpenUrlService>();
            builder.RegisterType<GetVersionService>().As<IGetVersionService>();
            builder.RegisterType<GetServerDateService>().As<IGetServerDateService>();
            builder.RegisterType<GetTripListService>().As<IGetTripListService>();
            builder.RegisterType<SearchTripService>().As<ISearchTripService>();
            builder.RegisterType<GetSeatTemplateService>().As<IGetSeatTemplateService>();
            builder.RegisterType<GetSeatService>().As<IGetSeatService>();
            builder.RegisterType<ConfirmSeatService>().As<IConfirmSeatService>();
            builder.RegisterType<ReleaseAndCancelSeatService>().As<IReleaseAndCancelSeatService>();
            builder.RegisterType<GetGroupDiscountService>().As<IGetGroupDiscountService>();
            builder.RegisterType<GeneratePdfService>().As<IGeneratePdfService>();
            builder.RegisterType<PaymentService>().As<IPaymentService>();
            builder.RegisterType<SearchTicket>().As<ISearchTicket>();
            builder.RegisterType<GetTravelerService>().As<IGetTravelerService>();
            builder.RegisterType<GetTrackListService>().As<IGetTrackListService>();
            builder.RegisterType<GetGPSPasswordService>().As<IGetGPSPasswordService>();
            builder.RegisterType<GetCompanyProfileService>().As<IGetCompanyProfileService>();
            builder.RegisterType<GetOnlineBankingStatusService>().As<IGetOnlineBankingStatusService>();
            builder.RegisterType<UpdateSeatService>().As<IUpdateSeatService>();
            builder.RegisterType<SendMailService>().As<ISendMailService>();

            // useMocks swaps only the two location services; all other registrations are the same
            // either way.
            if (useMocks)
            {
                builder.RegisterType<GetLocationListMockService>().As<IGetLocationListService>();
                builder.RegisterType<GetLocationSourceDestinationMockService>().As<IGetLocationSourceDestinationService>();
            }
            else
            {
                builder.RegisterType<GetLocationListService>().As<IGetLocationListService>();
                builder.RegisterType<GetLocationSourceDestinationService>().As<IGetLocationSourceDestinationService>();
            }

            // Building replaces any earlier container, so later resolves use these registrations.
            AppContainer.Instance = builder.Build();
        }

        public static T Resolve<T>()
        {
            // Reads the container built by RegisterDependencies.
            return AppContainer.Instance.Resolve<T>();
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Element;
            // Non-element bindables and a false value leave the BindingContext untouched.
            if (view == null || !(bool)newValue)
            {
                return;
            }

            var viewType = view.GetType();
            // BrinoRen.Views.ContactView becomes BrinoRen.ViewModels.ContactView, and appending
            // Model plus the view's assembly name gives the view model's qualified type name.
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewType.GetTypeInfo().Assembly.FullName);
            var viewModelType = Type.GetType(viewModelName);
            // A view without a matching view model is left unwired, without an error.
            if (viewModelType == null)
            {
                return;
            }

            // Resolving through the container supplies the view model's constructor dependencies.
            view.BindingContext = AppContainer.Instance.Resolve(viewModelType);
        }
    }
}
