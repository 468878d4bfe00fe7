/*
 * Base for travel card view models, holding a travel date and a deleting flag.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.ViewModels
{
    public class TravelCardBaseViewModel : ObservableObject
    {
        public DateTime TravelDate { get; set; }
        public bool IsDeletingCard { get; set; }
    }
}
