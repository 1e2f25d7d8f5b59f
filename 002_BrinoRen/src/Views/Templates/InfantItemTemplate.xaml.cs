using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrinoRen.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfantItemTemplate : ContentView
    {
        public InfantItemTemplate()
        {
            // One infant row: bindings expect an Infant on BindingContext.
            InitializeComponent();
        }
    }
}
