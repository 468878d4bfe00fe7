using IxdaLix.Controls;
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages
{
    /// <summary>
    /// The search page's constructor, the views InitializeComponent keeps in fields, the row
    /// template and the calendar button's handler.
    /// </summary>
    public partial class SearchTravelPage : BaseContentPage
    {
        SearchEntry filter;
        DatePicker datePicker;
        AlrevelDatePicker datePicker2;
        RegularLabelBold ErrorHeaderLabel;

        public SearchTravelPage()
        {
            InitializeComponent();
            // The picker is shown while the user picks a date; a chosen date closes it again.
            datePicker.DateSelected += (_, _) => datePicker.IsVisible = false;
        }

        object LoadFlightItemTemplate() => CreateTravelItemView();

        /// <summary>
        /// Opens the date picker: the phone's own picker shows over the flight list.
        /// </summary>
        void OnCalendarTapGestureRecognizerTapped(object sender, TappedEventArgs e)
        {
            datePicker.IsVisible = true;
            datePicker.Focus();
        }
    }
}
