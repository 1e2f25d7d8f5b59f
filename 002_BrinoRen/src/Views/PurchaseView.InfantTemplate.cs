/*
 * Supplies a list data template whose cells each host a fresh InfantItemTemplate view.
 */
using Xamarin.Forms;
using BrinoRen.Views.Templates;

namespace BrinoRen.Views
{
	public partial class PurchaseView : ContentPage
	{
		private DataTemplate CreateInfantItemTemplate()
		{
			// The factory runs once per created cell, so each cell gets its own view.
			return new DataTemplate(() =>
			{
				var infantItem = new InfantItemTemplate();
				var cell = new ViewCell();
				cell.View = infantItem;
				return cell;
			});
		}
	}
}
