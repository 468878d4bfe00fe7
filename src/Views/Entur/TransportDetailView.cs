/*
 * Shows a trip's legs as a vertical stack with one TransportServiceQuayView row per leg, rebuilt
 * from scratch each time ItemsSource changes.
 */
using System.Collections.Generic;
using IxdaLix.Controls;
using IxdaLix.ViewModels;
using IxdaLix.ViewModels.Entur;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace IxdaLix.Views.Entur;

public class TransportDetailView : StackLayout
{
	public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), 
		typeof(IEnumerable<object>), 
		typeof(TransportDetailView), 
		null, 
		BindingMode.OneWay,
		propertyChanged: OnItemSourcePropertyChanged);
	public IEnumerable<object> ItemsSource
	{
		get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
		set
		{
			SetValue(ItemsSourceProperty, value);
		}
	}

	static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var view = bindable as TransportDetailView;
		// Only a List<EnTurTripBasicLegInfo> is shown; any other source type, or null, casts to
		// null, so the stack is just left empty.
		view?.ItemSourcePropertyChanged(newValue as List<EnTurTripBasicLegInfo>);
	}

	void ItemSourcePropertyChanged(List<EnTurTripBasicLegInfo> newValue)
	{
		Children.Clear();
		if (newValue == null)
		{
			return;
		}

		// Existing rows are cleared first, so each new source shows only its own legs.
		foreach (var legInfo in newValue)
		{
			Children.Add(new TransportServiceQuayView(legInfo));
		}
	}
}
