/*
 * Holds one vehicle number for a list row. It exposes a removal label for screen readers and a
 * removing flag that, unlike VehicleNumber, raises change notifications through SetProperty.
 */
using IxdaLix.Resources.Strings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.ViewModels.Profile
{
    public class VehicleViewModel : ObservableObject
    {
        bool vehicleRemoving = false;
        public string VehicleNumber { get; set; }
        public string RemoveVehicleAutomationName => Strings.General_Remove + " " +VehicleNumber;
        public bool VehicleRemoving
        {
            get => vehicleRemoving;
            set => SetProperty(ref vehicleRemoving, value);
        }

        public VehicleViewModel(string vehicleNumber)
        {
            VehicleNumber = vehicleNumber;
        }
        public override string ToString()
        {
            return VehicleNumber;
        }
    }
}
