/*
 * Builds the trip purchase page in code: a tab row, two trip lists, a proceed bar, and busy and
 * lost-connection overlays that cover all three rows. Every dynamic part binds by property path to
 * the view model set in the constructor, so those strings must match its members. Page resources
 * are registered first, since later lookups search the page before the application and throw on a
 * miss. CreateTripPanel runs once per direction and hands back its list and animation for the item
 * templates and fields.
 */
using System.Collections.Generic;
using Autofac;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using BrinoRen.Behaviors;
using BrinoRen.Converters;
using BrinoRen.Extensions;
using BrinoRen.Helpers.Contracts;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;

namespace BrinoRen.Views
{
    public partial class PurchaseTripView : ContentPage
    {
        public PurchaseTripView()
        {
            // The view model is set before the layout is built, so each binding created there has
            // a context from the start.
            BindingContext = AppContainer.Instance.Resolve<PurchaseTripViewModel>();

            InitializeComponent();
        }

        /// <summary>
        /// Row 0 holds a single tab spanning both columns when IsTwoWay is false, or two tappable
        /// tabs when it is true.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("FirstValidationErrorConverter", new FirstValidationErrorConverter());
            resources.Add("ItemTappedEventArgsConverter", new ItemTappedEventArgsConverter());
            resources.Add("InverseCountToBoolConverter", new InverseCountToBoolConverter());
            resources.Add("InverseBoolConverter", new InverseBoolConverter());
            resources.Add("ItemsToHeightConverter", new ItemsToHeightConverter());
            resources.Add("CountToBoolConverter", new CountToBoolConverter());

            var typeLabelStyle = new Style(typeof(Label));
            typeLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            typeLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("LargeSize") });
            typeLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            typeLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("TypeLabelStyle", typeLabelStyle);

            var titleLabelStyle = new Style(typeof(Label));
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            titleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("RedColor") });
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("MediumSize") });
            titleLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            titleLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("TitleLabelStyle", titleLabelStyle);

            var gridLabelTitleStyle = new Style(typeof(Label));
            gridLabelTitleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("MediumSize") });
            gridLabelTitleStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            gridLabelTitleStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            gridLabelTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("RedColor") });
            resources.Add("GridLabelTitleStyle", gridLabelTitleStyle);

            var labelButtonStyle = new Style(typeof(Label));
            labelButtonStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("WhiteColor") });
            labelButtonStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindResource("LargeSize") });
            labelButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            labelButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("LabelButtonStyle", labelButtonStyle);

            var proceedPanelStyle = new Style(typeof(Grid));
            proceedPanelStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d });
            proceedPanelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("SecondaryColor") });
            proceedPanelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            proceedPanelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End });
            proceedPanelStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0d) });
            proceedPanelStyle.Setters.Add(new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d });
            proceedPanelStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
            resources.Add("ProceedPanelStyle", proceedPanelStyle);

            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            var title = new OnPlatform<string>();
            title.Platforms.Add(new On
            {
                Platform = new List<string> { "iOS", "UWP", "WinRT", "WinPhone" },
                Value = Translate("EvdarenTitle")
            });
            Title = title;

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

            // Tabs
            var tabsGrid = new Grid();
            Grid.SetRow(tabsGrid, 0);
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var departOnlyTab = new Grid();
            Grid.SetColumn(departOnlyTab, 0);
            Grid.SetColumnSpan(departOnlyTab, 2);
            departOnlyTab.SetBinding(VisualElement.BackgroundColorProperty, "DepartTabColor");
            departOnlyTab.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsTwoWay", converter: (IValueConverter)FindResource("InverseBoolConverter")));
            departOnlyTab.Children.Add(CreateTabLabel("PurchaseDepart"));
            tabsGrid.Children.Add(departOnlyTab);

            var departTab = new Grid();
            Grid.SetColumn(departTab, 0);
            departTab.SetBinding(VisualElement.BackgroundColorProperty, "DepartTabColor");
            departTab.SetBinding(VisualElement.IsVisibleProperty, "IsTwoWay");
            departTab.GestureRecognizers.Add(CreateTap("OnSelecteDepartCommand"));
            departTab.Children.Add(CreateTabLabel("PurchaseDepart"));
            tabsGrid.Children.Add(departTab);

            var returnTab = new Grid();
            Grid.SetColumn(returnTab, 1);
            returnTab.SetBinding(VisualElement.BackgroundColorProperty, "ReturnTabColor");
            returnTab.SetBinding(VisualElement.IsVisibleProperty, "IsTwoWay");
            returnTab.GestureRecognizers.Add(CreateTap("OnSelecteReturnCommand"));
            returnTab.Children.Add(CreateTabLabel("PurchaseReturn"));
            tabsGrid.Children.Add(returnTab);

            mainGrid.Children.Add(tabsGrid);

            // Trip lists
            var contentGrid = new Grid { Padding = new Thickness(10d, 0d, 10d, 0d) };
            Grid.SetRow(contentGrid, 1);
            contentGrid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsBusy", converter: (IValueConverter)FindResource("InverseBoolConverter")));

            var listsPanel = new StackLayout();

            var departPanel = CreateTripPanel("OneWayVisibility", "TripDepartEmpty", "TripList1", "SelectedTrip1",
                "OnSelected1Command", "EmptyAnimation1", out var departAnimation, out var departList);
            EmptyAnimation1 = departAnimation;
            listsPanel.Children.Add(departPanel);

            var returnPanel = CreateTripPanel("TwoWayVisibility", "TripReturnEmpty", "TripList2", "SelectedTrip2",
                "OnSelected2Command", "EmptyAnimation2", out var returnAnimation, out var returnList);
            EmptyAnimation2 = returnAnimation;
            listsPanel.Children.Add(returnPanel);

            var departTemplate = new DataTemplate();
            ((IDataTemplate)departTemplate).LoadTemplate = new DepartTripTemplate
            {
                parentValues = new object[] { departTemplate, departList, departPanel, listsPanel, contentGrid, mainGrid, this },
                root = this
            }.LoadDataTemplate;
            departList.ItemTemplate = departTemplate;

            var returnTemplate = new DataTemplate();
            ((IDataTemplate)returnTemplate).LoadTemplate = new ReturnTripTemplate
            {
                parentValues = new object[] { returnTemplate, returnList, returnPanel, listsPanel, contentGrid, mainGrid, this },
                root = this
            }.LoadDataTemplate;
            returnList.ItemTemplate = returnTemplate;

            contentGrid.Children.Add(listsPanel);
            mainGrid.Children.Add(contentGrid);

            // Proceed panel
            var proceedPanel = new Grid();
            Grid.SetRow(proceedPanel, 2);
            proceedPanel.BackgroundColor = (Color)FindResource("SecondaryColor");
            proceedPanel.Style = (Style)FindResource("ProceedPanelStyle");
            proceedPanel.GestureRecognizers.Add(CreateTap("NextCommand"));
            proceedPanel.Children.Add(new Label
            {
                Text = Translate("TripNext"),
                Style = (Style)FindResource("LabelButtonStyle")
            });
            mainGrid.Children.Add(proceedPanel);

            // Busy overlay
            var busyGrid = new Grid
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.5
            };
            Grid.SetRowSpan(busyGrid, 3);
            Grid.SetRow(busyGrid, 0);
            busyGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var busyPanel = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            busyPanel.Children.Add(new Label
            {
                Text = Translate("MessageFetchingTrip"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });

            var busyIndicator = new ActivityIndicator
            {
                Color = (Color)FindResource("BlackColor"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyPanel.Children.Add(busyIndicator);

            busyGrid.Children.Add(busyPanel);
            mainGrid.Children.Add(busyGrid);

            // Lost connection overlay
            var lostConnectionGrid = new Grid { BackgroundColor = Color.White };
            Grid.SetRowSpan(lostConnectionGrid, 3);
            Grid.SetRow(lostConnectionGrid, 0);
            lostConnectionGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLostConnection");

            var lostConnectionLabel = new Label
            {
                Text = Translate("LostConnection"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            lostConnectionLabel.GestureRecognizers.Add(CreateTap("RefreshCommand"));
            lostConnectionGrid.Children.Add(lostConnectionLabel);
            mainGrid.Children.Add(lostConnectionGrid);

            Content = mainGrid;
        }

        private StackLayout CreateTripPanel(string visibilityPath, string emptyTextKey, string tripsPath,
            string selectedTripPath, string selectedCommandPath, string animationName,
            out AnimationView emptyAnimation, out ListView tripList)
        {
            var panel = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            panel.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);

            var emptyLabel = new Label
            {
                Style = (Style)FindResource("TitleLabelStyle"),
                Text = Translate(emptyTextKey)
            };
            // Binding to the path plus ".Count", for example "TripList1.Count", makes visibility
            // follow the number of items rather than the list reference.
            emptyLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(tripsPath + ".Count", converter: (IValueConverter)FindResource("InverseCountToBoolConverter")));
            panel.Children.Add(emptyLabel);

            // StyleId carries the given name, and with AutoPlay off the animation stays still
            // until something starts it.
            emptyAnimation = new AnimationView
            {
                StyleId = animationName,
                Animation = "empty.json",
                AutoPlay = false,
                Loop = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            emptyAnimation.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(tripsPath + ".Count", converter: (IValueConverter)FindResource("InverseCountToBoolConverter")));
            panel.Children.Add(emptyAnimation);

            tripList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorColor = CreateSeparatorColor()
            };
            tripList.SetBinding(ListView.ItemsSourceProperty, tripsPath);
            // TwoWay lets a selection in the list write back to the view model's selected trip.
            tripList.SetBinding(ListView.SelectedItemProperty, new Binding(selectedTripPath, BindingMode.TwoWay));

            var tappedBehavior = new EventToCommandBehavior
            {
                EventArgsConverter = (IValueConverter)FindResource("ItemTappedEventArgsConverter")
            };
            // The behavior forwards the list's ItemTapped event to the bound command, with its
            // arguments passed through ItemTappedEventArgsConverter.
            tappedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "ItemTapped");
            tappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, selectedCommandPath);
            tripList.Behaviors.Add(tappedBehavior);

            panel.Children.Add(tripList);

            return panel;
        }

        private static OnPlatform<Color> CreateSeparatorColor()
        {
            var separatorColor = new OnPlatform<Color>();
            separatorColor.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = Color.Black });
            // Only iOS and Android get explicit colours; any other platform falls back to the
            // default of OnPlatform<Color>.
            separatorColor.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = Color.Transparent });
            return separatorColor;
        }

        private Label CreateTabLabel(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                Style = (Style)FindResource("TypeLabelStyle")
            };
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static string Translate(string key)
        {
            // No service provider is passed to ProvideValue.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private object FindResource(string key)
        {
            // Page resources win over application resources with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // A misspelled or missing key fails while the page is being constructed, not later at
            // render time.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
