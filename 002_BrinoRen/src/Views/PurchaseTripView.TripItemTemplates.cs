/*
 * Builds the list rows for the trip purchase page: each row is a CustomViewCell that holds a
 * TripItemTemplate and uses PrimaryColor as its selected background. The loader classes call back
 * into the page through root, so root must be set before LoadDataTemplate runs.
 */
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.Controls;
using BrinoRen.Views.Templates;

namespace BrinoRen.Views
{
    public partial class PurchaseTripView : ContentPage
	{
		private AnimationView EmptyAnimation1;
		private AnimationView EmptyAnimation2;

		// The row factories of the depart and return lists, as the page's ItemTemplates load them.
		private class DepartTripTemplate
		{
			public object[] parentValues;
			public PurchaseTripView root;
			/// <summary>
			/// Each call builds a new DataTemplate and creates one cell from it; ReturnTripTemplate
			/// overrides only this method.
			/// </summary>
			public virtual object LoadDataTemplate() => root.CreateDepartTripItemTemplate().CreateContent();
		}

		private class ReturnTripTemplate : DepartTripTemplate
		{
			public override object LoadDataTemplate() => root.CreateReturnTripItemTemplate().CreateContent();
		}

		private DataTemplate CreateDepartTripItemTemplate()
		{
			return new DataTemplate(() => new CustomViewCell
			{
				SelectedBackgroundColor = GetPrimaryColor(),
				View = new TripItemTemplate()
			});
		}

		private DataTemplate CreateReturnTripItemTemplate()
		{
			return new DataTemplate(() => new CustomViewCell
			{
				SelectedBackgroundColor = GetPrimaryColor(),
				View = new TripItemTemplate()
			});
		}

		private Color GetPrimaryColor()
		{
			// A PrimaryColor on the page's own resources takes precedence over the
			// application-wide value.
			if (Resources != null && Resources.TryGetValue("PrimaryColor", out var color))
				return (Color)color;

			return (Color)Application.Current.Resources["PrimaryColor"];
		}
	}
}
