/*
 * Draws bus-style seat maps for a first and a second trip leg on this page. While the page is
 * visible it listens for four messages from PurchaseSeatViewModel. Each message carries a seat
 * template, availability data and a deck number. GenerateSeat turns these into a 12 by 4 grid of
 * seat buttons, which is appended to StackOneWay for way 1 or StackTwoWay for way 2. Bookable
 * seats bind their Command to a view-model command picked by way and deck, and toggle their own
 * colour through ChangeColor. GenerateSeat also leaves the label array for each way in
 * Application.Current.Properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrinoRen.ViewModels;
using BrinoRen.ViewModels.Base;
using BrinoRen.Models.PurchaseItem;
using System.Threading.Tasks;
using BrinoRen.Models.GetSeatTemplate;
using System;
using BrinoRen.Models.SearchTrip;
using BrinoRen.Controls;
using BrinoRen.Resx;

namespace BrinoRen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchaseSeatView : ContentPage
	{
		public PurchaseSeatView ()
		{
			// Loads the XAML that declares StackOneWay and StackTwoWay, which the message handlers
			// below write into, so it must run before any message can arrive.
			InitializeComponent ();
		}
        /// <summary>
        /// Subscriptions are made on every appearance and removed in OnDisappearing, so handlers
        /// are not stacked when the page is shown again. Grids are only ever appended, never
        /// cleared, so each message adds one more grid.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The message key only picks the target stack and the way number; the deck number
            // comes from the payload. An upper and a lower message for the same way therefore both
            // land in StackOneWay, in the order the messages arrive.
            MessagingCenter.Subscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetUpperSeat1, async (sender, args) =>
            {
                StackOneWay.Children.Add(await GenerateSeat(args.SeatTemplate, args.SeatAvailable, args.Deck, 1));
            });

            MessagingCenter.Subscribe<PurchaseSeatViewModel,SeatTemplateAvailable >(this, MessageKeys.SetLowerSeat1, async (sender, args) =>
            {
                StackOneWay.Children.Add(await GenerateSeat(args.SeatTemplate, args.SeatAvailable, args.Deck, 1));
            });

            // Same as the way 1 handlers, but grids go to StackTwoWay and the commands bound are
            // the ...2 variants.
            MessagingCenter.Subscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetUpperSeat2, async (sender, args) =>
            {
                StackTwoWay.Children.Add(await GenerateSeat(args.SeatTemplate, args.SeatAvailable, args.Deck, 2));
            });            

            MessagingCenter.Subscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetLowerSeat2, async (sender, args) =>
            {
                StackTwoWay.Children.Add(await GenerateSeat(args.SeatTemplate, args.SeatAvailable, args.Deck, 2));
            });
            
        }
        protected override void OnDisappearing()
        {
            // Each Unsubscribe must repeat the sender type, argument type and key of its Subscribe
            // call. A mismatch leaves that handler alive, still adding grids to a page that is no
            // longer shown.
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetUpperSeat1);
            MessagingCenter.Unsubscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetLowerSeat1);
            MessagingCenter.Unsubscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetUpperSeat2);
            MessagingCenter.Unsubscribe<PurchaseSeatViewModel, SeatTemplateAvailable>(this, MessageKeys.SetLowerSeat2);            
        }
        /// <summary>
        /// Returns a Task, but all work runs synchronously and the final await completes at once.
        /// Cell (i, j) is fed from the property suffixed with row i+1 and column j+1. For example,
        /// Active_0302 and RC_0302 both land at [2, 1]. With 60-unit rows and columns, each deck
        /// grid is 240 wide and 720 tall.
        /// </summary>
        public async Task<Grid> GenerateSeat(SeatTemplate seatTemplate, UpperLowerDeck seatAvailable, int deck, int way)
        {
            //Create a grid button in a deck
            var grid = new Grid();
            for (var i = 0; i < 12; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(60) });
            }
            for (var i = 0; i < 4; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(60) });
            }
            // Marks which cells hold a seat at all; inactive cells get no button and stay empty in
            // the grid.
            bool[,] ActiveAll = new bool[12, 4]{
                        {seatTemplate.Active_0101, seatTemplate.Active_0102, seatTemplate.Active_0103,seatTemplate.Active_0104},
                        {seatTemplate.Active_0201,seatTemplate.Active_0202,seatTemplate.Active_0203,seatTemplate.Active_0204},
                        {seatTemplate.Active_0301,seatTemplate.Active_0302,seatTemplate.Active_0303,seatTemplate.Active_0304},
                        {seatTemplate.Active_0401, seatTemplate.Active_0402, seatTemplate.Active_0403,seatTemplate.Active_0404},
                        {seatTemplate.Active_0501,seatTemplate.Active_0502,seatTemplate.Active_0503,seatTemplate.Active_0504},
                        {seatTemplate.Active_0601,seatTemplate.Active_0602,seatTemplate.Active_0603,seatTemplate.Active_0604},
                        {seatTemplate.Active_0701,seatTemplate.Active_0702,seatTemplate.Active_0703,seatTemplate.Active_0704},
                        {seatTemplate.Active_0801, seatTemplate.Active_0802, seatTemplate.Active_0803, seatTemplate.Active_0804},
                        {seatTemplate.Active_0901, seatTemplate.Active_0902, seatTemplate.Active_0903, seatTemplate.Active_0904},
                        {seatTemplate.Active_1001, seatTemplate.Active_1002, seatTemplate.Active_1003, seatTemplate.Active_1004},
                        {seatTemplate.Active_1101, seatTemplate.Active_1102, seatTemplate.Active_1103, seatTemplate.Active_1104},
                        {seatTemplate.Active_1201, seatTemplate.Active_1202, seatTemplate.Active_1203, seatTemplate.Active_1204}
                            };
            // A null RC entry counts as unavailable instead of throwing; seatAvailable itself is
            // dereferenced for every cell, so it must not be null.
            bool[,] Availability = new bool[12, 4];
            Availability[0, 0] = seatAvailable.RC_0101 == null ? false : seatAvailable.RC_0101.Seat_Available;
            Availability[0, 1] = seatAvailable.RC_0102 == null ? false : seatAvailable.RC_0102.Seat_Available;
            Availability[0, 2] = seatAvailable.RC_0103 == null ? false : seatAvailable.RC_0103.Seat_Available;
            Availability[0, 3] = seatAvailable.RC_0104 == null ? false : seatAvailable.RC_0104.Seat_Available;
            Availability[1, 0] = seatAvailable.RC_0201 == null ? false : seatAvailable.RC_0201.Seat_Available;
            Availability[1, 1] = seatAvailable.RC_0202 == null ? false : seatAvailable.RC_0202.Seat_Available;
            Availability[1, 2] = seatAvailable.RC_0203 == null ? false : seatAvailable.RC_0203.Seat_Available;
            Availability[1, 3] = seatAvailable.RC_0204 == null ? false : seatAvailable.RC_0204.Seat_Available;
            Availability[2, 0] = seatAvailable.RC_0301 == null ? false : seatAvailable.RC_0301.Seat_Available;
            Availability[2, 1] = seatAvailable.RC_0302 == null ? false : seatAvailable.RC_0302.Seat_Available;
            Availability[2, 2] = seatAvailable.RC_0303 == null ? false : seatAvailable.RC_0303.Seat_Available;
            Availability[2, 3] = seatAvailable.RC_0304 == null ? false : seatAvailable.RC_0304.Seat_Available;
            Availability[3, 0] = seatAvailable.RC_0401 == null ? false : seatAvailable.RC_0401.Seat_Available;
            Availability[3, 1] = seatAvailable.RC_0402 == null ? false : seatAvailable.RC_0402.Seat_Available;
            Availability[3, 2] = seatAvailable.RC_0403 == null ? false : seatAvailable.RC_0403.Seat_Available;
            Availability[3, 3] = seatAvailable.RC_0404 == null ? false : seatAvailable.RC_0404.Seat_Available;
            Availability[4, 0] = seatAvailable.RC_0501 == null ? false : seatAvailable.RC_0501.Seat_Available;
            Availability[4, 1] = seatAvailable.RC_0502 == null ? false : seatAvailable.RC_0502.Seat_Available;
            Availability[4, 2] = seatAvailable.RC_0503 == null ? false : seatAvailable.RC_0503.Seat_Available;
            Availability[4, 3] = seatAvailable.RC_0504 == null ? false : seatAvailable.RC_0504.Seat_Available;
            Availability[5, 0] = seatAvailable.RC_0601 == null ? false : seatAvailable.RC_0601.Seat_Available;
            Availability[5, 1] = seatAvailable.RC_0602 == null ? false : seatAvailable.RC_0602.Seat_Available;
            Availability[5, 2] = seatAvailable.RC_0603 == null ? false : seatAvailable.RC_0603.Seat_Available;
            Availability[5, 3] = seatAvailable.RC_0604 == null ? false : seatAvailable.RC_0604.Seat_Available;
            Availability[6, 0] = seatAvailable.RC_0701 == null ? false : seatAvailable.RC_0701.Seat_Available;
            Availability[6, 1] = seatAvailable.RC_0702 == null ? false : seatAvailable.RC_0702.Seat_Available;
            Availability[6, 2] = seatAvailable.RC_0703 == null ? false : seatAvailable.RC_0703.Seat_Available;
            Availability[6, 3] = seatAvailable.RC_0704 == null ? false : seatAvailable.RC_0704.Seat_Available;
            Availability[7, 0] = seatAvailable.RC_0801 == null ? false : seatAvailable.RC_0801.Seat_Available;
            Availability[7, 1] = seatAvailable.RC_0802 == null ? false : seatAvailable.RC_0802.Seat_Available;
            Availability[7, 2] = seatAvailable.RC_0803 == null ? false : seatAvailable.RC_0803.Seat_Available;
            Availability[7, 3] = seatAvailable.RC_0804 == null ? false : seatAvailable.RC_0804.Seat_Available;
            Availability[8, 0] = seatAvailable.RC_0901 == null ? false : seatAvailable.RC_0901.Seat_Available;
            Availability[8, 1] = seatAvailable.RC_0902 == null ? false : seatAvailable.RC_0902.Seat_Available;
            Availability[8, 2] = seatAvailable.RC_0903 == null ? false : seatAvailable.RC_0903.Seat_Available;
            Availability[8, 3] = seatAvailable.RC_0904 == null ? false : seatAvailable.RC_0904.Seat_Available;
            Availability[9, 0] = seatAvailable.RC_1001 == null ? false : seatAvailable.RC_1001.Seat_Available;
            Availability[9, 1] = seatAvailable.RC_1002 == null ? false : seatAvailable.RC_1002.Seat_Available;
            Availability[9, 2] = seatAvailable.RC_1003 == null ? false : seatAvailable.RC_1003.Seat_Available;
            Availability[9, 3] = seatAvailable.RC_1004 == null ? false : seatAvailable.RC_1004.Seat_Available;
            Availability[10, 0] = seatAvailable.RC_1101 == null ? false : seatAvailable.RC_1101.Seat_Available;
            Availability[10, 1] = seatAvailable.RC_1102 == null ? false : seatAvailable.RC_1102.Seat_Available;
            Availability[10, 2] = seatAvailable.RC_1103 == null ? false : seatAvailable.RC_1103.Seat_Available;
            Availability[10, 3] = seatAvailable.RC_1104 == null ? false : seatAvailable.RC_1104.Seat_Available;
            Availability[11, 0] = seatAvailable.RC_1201 == null ? false : seatAvailable.RC_1201.Seat_Available;
            Availability[11, 1] = seatAvailable.RC_1202 == null ? false : seatAvailable.RC_1202.Seat_Available;
            Availability[11, 2] = seatAvailable.RC_1203 == null ? false : seatAvailable.RC_1203.Seat_Available;
            Availability[11, 3] = seatAvailable.RC_1204 == null ? false : seatAvailable.RC_1204.Seat_Available;
            // Labels shown on the buttons; these are the texts ChangeColor later compares against.
            string[,] SeatName = new string[12, 4]{
                        {seatTemplate.RC_0101, seatTemplate.RC_0102, seatTemplate.RC_0103, seatTemplate.RC_0104},
                        {seatTemplate.RC_0201, seatTemplate.RC_0202, seatTemplate.RC_0203, seatTemplate.RC_0204},
                        {seatTemplate.RC_0301, seatTemplate.RC_0302, seatTemplate.RC_0303, seatTemplate.RC_0304},
                        {seatTemplate.RC_0401, seatTemplate.RC_0402, seatTemplate.RC_0403, seatTemplate.RC_0404},
                        {seatTemplate.RC_0501, seatTemplate.RC_0502, seatTemplate.RC_0503, seatTemplate.RC_0504},
                        {seatTemplate.RC_0601, seatTemplate.RC_0602, seatTemplate.RC_0603, seatTemplate.RC_0604},
                        {seatTemplate.RC_0701, seatTemplate.RC_0702, seatTemplate.RC_0703, seatTemplate.RC_0704},
                        {seatTemplate.RC_0801, seatTemplate.RC_0802, seatTemplate.RC_0803, seatTemplate.RC_0804},
                        {seatTemplate.RC_0901, seatTemplate.RC_0902, seatTemplate.RC_0903, seatTemplate.RC_0904},
                        {seatTemplate.RC_1001, seatTemplate.RC_1002, seatTemplate.RC_1003, seatTemplate.RC_1004},
                        {seatTemplate.RC_1101, seatTemplate.RC_1102, seatTemplate.RC_1103, seatTemplate.RC_1104},
                        {seatTemplate.RC_1201, seatTemplate.RC_1202, seatTemplate.RC_1203, seatTemplate.RC_1204}
                        };
            // The key depends only on the way, not on the deck. When two decks arrive for the same
            // way, the later grid's labels replace the earlier ones.
            if (way == 1)
            {
                Application.Current.Properties["SeatName1"] = SeatName;
            }
            else
            {
                Application.Current.Properties["SeatName2"] = SeatName;
            }
            // Fixed cell identifiers matching the property names. They are sent as the command
            // parameter, so the view-model learns which cell was tapped regardless of its label.
            string[,] SeatId = new string[12, 4]{
                        { "RC_0101", "RC_0102", "RC_0103", "RC_0104"},
                        { "RC_0201", "RC_0202", "RC_0203", "RC_0204"},
                        { "RC_0301", "RC_0302", "RC_0303", "RC_0304"},
                        { "RC_0401", "RC_0402", "RC_0403", "RC_0404"},
                        { "RC_0501", "RC_0502", "RC_0503", "RC_0504"},
                        { "RC_0601", "RC_0602", "RC_0603", "RC_0604"},
                        { "RC_0701", "RC_0702", "RC_0703", "RC_0704"},
                        { "RC_0801", "RC_0802", "RC_0803", "RC_0804"},
                        { "RC_0901", "RC_0902", "RC_0903", "RC_0904"},
                        { "RC_1001", "RC_1002", "RC_1003", "RC_1004"},
                        { "RC_1101", "RC_1102", "RC_1103", "RC_1104"},
                        { "RC_1201", "RC_1202", "RC_1203", "RC_1204"}
            };

            Button[,] Buttons;
            Buttons = new Button[12, 4];
            for (var i = 0; i < 12; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    // Inactive cells leave Buttons[i, j] null and are never added to the grid.
                    if (ActiveAll[i, j])
                    {
                        Buttons[i, j] = new CustomButton() { Text = SeatName[i, j], TextColor = Color.Black };
                        // Available seats start purple (#651FFF) and are wired up; unavailable
                        // ones are yellow (#FFEB3B) and inert. ChangeColor relies on exactly these
                        // colours.
                        if (Availability[i, j])
                        {
                            Buttons[i, j].BackgroundColor = Color.FromHex("#651FFF");
                            if (way == 1)
                            {
                                // Four command names cover the way/deck pairs. For example, way 2
                                // with deck 1 binds "OnSelectDeckOne2". Any deck value other than
                                // 1 is treated as deck two, and any way other than 1 as way two.
                                if (deck == 1)
                                { Buttons[i, j].SetBinding(Button.CommandProperty, "OnSelectDeckOne1"); }
                                else
                                { Buttons[i, j].SetBinding(Button.CommandProperty, "OnSelectDeckTwo1"); }
                            }
                            else
                            {
                                if (deck == 1)
                                { Buttons[i, j].SetBinding(Button.CommandProperty, "OnSelectDeckOne2"); }
                                else
                                { Buttons[i, j].SetBinding(Button.CommandProperty, "OnSelectDeckTwo2"); }
                            }

                            // A Binding with a Source and no Path yields the source object itself,
                            // so the parameter is the id string, e.g. "RC_0302".
                            Buttons[i, j].SetBinding(Button.CommandParameterProperty, new Binding { Source = SeatId[i, j] });
                            // A tap both runs the bound command and fires this colour toggle.
                            Buttons[i, j].Clicked += ChangeColor;
                        }
                        else
                        {
                            Buttons[i, j].BackgroundColor = Color.FromHex("#FFEB3B");
                            // No Clicked handler is attached here either, so tapping a yellow seat
                            // changes nothing.
                            Buttons[i, j].Command = null;
                        }
                        // Grid.Children.Add takes column then row, hence j before i.
                        grid.Children.Add(Buttons[i, j], j, i);
                    }
                }
            }
            return await Task.FromResult(grid);
        }
        /// <summary>
        /// Toggles a seat between purple (free) and green (#00E676, picked) by reading its
        /// background colour. The colour is the only selection state this page keeps for the
        /// button.
        /// </summary>
        public void ChangeColor(object sender, EventArgs e)
        {
            var button = (Button)sender;
            if (button.BackgroundColor == Color.FromHex("#651FFF"))
            {
                // Picking a seat labelled "9A" or "10A" shows a warning. The alert is not awaited,
                // so the seat turns green at once and the selection still goes ahead.
                if (button.Text == "9A" || button.Text == "10A")
                {
                    DisplayAlert(AppResources.WarningHeader, AppResources.SeatWarning, AppResources.WarningOk);
                }
                button.BackgroundColor = Color.FromHex("#00E676");
            }
            else
            {
                // Unavailable buttons never get this handler, but this check keeps a yellow button
                // yellow if it is ever called with one. Any other colour, in practice green,
                // reverts to purple.
                if (button.BackgroundColor != Color.FromHex("#FFEB3B"))
                {
                    button.BackgroundColor = Color.FromHex("#651FFF");
                }
            }
        }
    }
}
