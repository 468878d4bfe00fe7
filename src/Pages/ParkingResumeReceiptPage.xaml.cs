/*
 * Sets the info grid's padding from a row definition's property-change events: the smaller top
 * padding when that row's height is zero, the larger one otherwise.
 */
using IxdaLix.Pages.Base;
using CommunityToolkit.Maui.Views;

namespace IxdaLix.Pages
{
    public partial class ParkingResumeReceiptPage : BaseContentPage
    {
        /// <summary>
        /// Only the top edge differs from the receipt padding (0 against 10), so collapsing the row
        /// pulls content up by ten units.
        /// </summary>
        private Thickness resumeThickness = new(20, 0, 20, 20);
        private Thickness receiptThickness = new(20, 10, 20, 20);

        public ParkingResumeReceiptPage()
        {
            InitializeComponent();
        }

        private void RowDefinition_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (infoGrid is Grid grid)
            {
                if (sender is RowDefinition rowDefinition)
                {
                    // Checks only the numeric value and ignores the unit, so a 0* row also selects
                    // the resume padding.
                    if (rowDefinition.Height.Value == 0)
                    {
                        grid.Padding = resumeThickness;
                    }
                    else
                    {
                        grid.Padding = receiptThickness;
                    }
                }
            }
        }
    }
}
