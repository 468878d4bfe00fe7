/*
 * View model for one tile on the airport page. Icon is the only property that raises change
 * notifications, and changing it also notifies IcontImage, which is derived from it.
 */
using IxdaLix.Extensions;
using IxdaLix.Resources.Strings;
using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.ViewModels.Airport
{
    public class BrickViewModel : ObservableObject
    {


        private string _icon;
        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Skipping equal values avoids redundant notifications for both Icon and
                // IcontImage.
                if (value == _icon)
                {
                    return;

                }
                _icon = value;
                OnPropertyChanged(nameof(Icon));
                OnPropertyChanged(nameof(IcontImage));
            }
        }
        public string IconText { get; set; }
        public string Title { get; set; }
        public string AccessibilityString => $"{Title}, {Strings.OnAirportPage_AccessibleTap}";
        public bool IcontImage => Icon.IsPresent();
        public Enums.BrickType Type { get; set; }
        public System.Windows.Input.ICommand Command { get; set; }


        /// <summary>
        /// Copies Icon, Title and Type from another tile. Only the Icon change notifies bindings,
        /// and IconText and Command keep their current values.
        /// </summary>
        public void Update(BrickViewModel brickView)
        {
            this.Icon = brickView.Icon;
            this.Title = brickView.Title;
            this.Type = brickView.Type;
        }
    }
}
