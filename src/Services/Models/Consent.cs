using CommunityToolkit.Mvvm.ComponentModel;

namespace IxdaLix.Services.Models
{
    /// <summary>
    /// One consent of the signed-in user; HasConsented notifies, so the switch showing it follows a
    /// change.
    /// </summary>
    public partial class Consent : ObservableObject
    {
        public long ConsentKey { get; set; }

        public string Title { get; set; }

        public string ShortDescription { get; set; }

        public string LongDescription { get; set; }

        public string LinkText { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// A mandatory consent can't be withdrawn in the app.
        /// </summary>
        public bool IsMandatory { get; set; }

        [ObservableProperty]
        private bool _hasConsented;
    }
}
