/*
 * Sets up the reprint page's history list, building each row in code as a selectable cell whose
 * highlight colour comes from a resource lookup that tries page resources before application
 * resources.
 */
using Autofac;
using Lottie.Forms;
using BrinoRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.Controls;
using BrinoRen.Views.Templates;
namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReprintView : ContentPage
    {
        public ReprintView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since HistoryListView exists only once the XAML is
            // loaded.
            HistoryListView.ItemTemplate = CreateTicketItemTemplate();
        }

        private DataTemplate CreateTicketItemTemplate()
        {
            // The factory runs for every cell created, so each row gets its own TicketItemTemplate
            // view.
            return new DataTemplate(() =>
            {
                return new CustomViewCell
                {
                    SelectedBackgroundColor = (Color)FindStaticResource("PrimaryColor"),
                    View = new TicketItemTemplate()
                };
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // Falls back to application-wide resources; the indexer throws if the key is absent
            // there too.
            return Application.Current.Resources[key];
        }
    }
}
