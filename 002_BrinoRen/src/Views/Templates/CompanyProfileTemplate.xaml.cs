using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyProfileTemplate : ContentView
    {
        public CompanyProfileTemplate()
        {
            // One contact row: bindings expect a CompanyProfileItem on BindingContext.
            InitializeComponent();
        }
    }
}
