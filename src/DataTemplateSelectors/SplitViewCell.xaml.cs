/*
 * Collapses parts of a grid row when its title frames are hidden. Each handler takes a
 * property-change notification from a Frame and acts only when IsVisible has just turned false. It
 * then sets the widths of that frame's columns in layoutGrid to zero: columns 0–1 for the first
 * title, 2–3 for the second, and 4 for the third.
 */
using IxdaLix.Constants;
using System.ComponentModel;
using Microsoft.Maui.Controls.Xaml;
using IxdaLix.Models;
namespace IxdaLix.DataTemplateSelectors;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SplitViewCell : Controls.NoSelectColorViewCell
{
    public SplitViewCell()
    {
        InitializeComponent();
    }

    void Handle_FirstTitle_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // The sender is cast to Frame. Any other property change, or becoming visible, leaves the
        // widths as they are.
        if (e.PropertyName == Frame.IsVisibleProperty.PropertyName && !((Frame)sender).IsVisible)
        {
            layoutGrid.ColumnDefinitions[0].Width = new GridLength(0);
            layoutGrid.ColumnDefinitions[1].Width = new GridLength(0);
        }
    }
    void Handle_SecondTitle_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == Frame.IsVisibleProperty.PropertyName && !((Frame)sender).IsVisible)
        {
            layoutGrid.ColumnDefinitions[2].Width = new GridLength(0);
            layoutGrid.ColumnDefinitions[3].Width = new GridLength(0);
        }
    }
    void Handle_ThirdTitle_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == Frame.IsVisibleProperty.PropertyName && !((Frame)sender).IsVisible)
        {
           // Only one column is cleared here, unlike the column pairs cleared for the first and
           // second titles.
           layoutGrid.ColumnDefinitions[4].Width = new GridLength(0);
        }   
    }
}
