using Autofac;
using BrinoRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BrinoRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReprintView : ContentPage
    {
        public ReprintView()
        {
            // Builds the compiled markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
