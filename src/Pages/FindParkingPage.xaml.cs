using System.CodeDom.Compiler;
using Android.Views;
using IxdaLix.Controls;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels;

namespace IxdaLix.Pages;

public partial class FindParkingPage : BaseContentPage
{
	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private BaseContentPage findParkingPage;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private BorderedFrame fromDateGrid;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private TimePicker fromTimePicker;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private DatePicker fromDatePicker;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private BorderedFrame toDateGrid;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private TimePicker toTimePicker;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private DatePicker toDatePicker;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private BorderedFrame discountEntry;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private PaddedEntry discountCodeEntry;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private FilterButton sortDistanceBtn;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private RegularLabelBold titleLabel;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private Grid selectFromDateGrid;

	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private Grid selectToDateGrid;

	public FindParkingPage()
	{
		InitializeComponent();
		selectFromDateGrid.TranslateTo(0, 225, 225);
		selectToDateGrid.TranslateTo(0, 225, 225);
	}
	
	private async void FromDateTapped(object sender, EventArgs args)
	{
		if (!fromDateGrid.IsEnabled)
		{
			return;
		}
		
		var datePicker = (fromDatePicker.Handler as Microsoft.Maui.Handlers.IDatePickerHandler).PlatformView;
		
		datePicker.PerformClick();
	}
	
	private async void FromTimeTapped(object sender, EventArgs args)
	{
		if (!fromDateGrid.IsEnabled)
		{
			return;
		}
		
		var timePicker = (fromTimePicker.Handler as Microsoft.Maui.Handlers.ITimePickerHandler).PlatformView;
		
		timePicker.PerformClick();
	}

	private async void HideSelectFromDateGrid(Object sender, EventArgs args)
	{
		await selectFromDateGrid.TranslateTo(0, 225, 225);
		selectFromDateGrid.IsVisible = false;
		selectFromDateGrid.Opacity = 0;
		fromDateGrid.Focus();
	}
	
	private async void ToDateTapped(object sender, EventArgs args)
	{
		if (!toDateGrid.IsEnabled)
		{
			return;
		}
		
		var datePicker = (toDatePicker.Handler as Microsoft.Maui.Handlers.IDatePickerHandler).PlatformView;
		
		datePicker.PerformClick();
	}
	
	private async void ToTimeTapped(object sender, EventArgs args)
	{
		if (!toDateGrid.IsEnabled)
		{
			return;
		}
		
		var timePicker = (toTimePicker.Handler as Microsoft.Maui.Handlers.ITimePickerHandler).PlatformView;
		
		timePicker.PerformClick();
	}

	private async void HideSelectToDateGrid(Object sender, EventArgs args)
	{
		await selectToDateGrid.TranslateTo(0, 225, 225);
		selectToDateGrid.IsVisible = false;
		selectToDateGrid.Opacity = 0;
		toDateGrid.Focus();
	}

	private void DateParamStackPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName != IsVisibleProperty.PropertyName)
		{
			return;
		}
		
		CollectionView cv = sender as CollectionView;
		if (cv.IsVisible && cv.IsEnabled)
		{
			this.toDateGrid.BackgroundColor = this.fromDateGrid.BackgroundColor = this.discountEntry.BackgroundColor = this.discountCodeEntry.BackgroundColor = Constants.AlrevelColors.alrevel_lysereGra;
			this.toDateGrid.IsEnabled = this.fromDateGrid.IsEnabled = this.discountEntry.IsEnabled = false;
			this.sortDistanceBtn.Focus();
		}
		else
		{
			this.toDateGrid.BackgroundColor = this.fromDateGrid.BackgroundColor = this.discountEntry.BackgroundColor = this.discountCodeEntry.BackgroundColor = Constants.AlrevelColors.alrevel_white;
			this.toDateGrid.IsEnabled = this.fromDateGrid.IsEnabled = this.discountEntry.IsEnabled = true;
			this.titleLabel.Focus();
		}
	}
}
