/*
 * Chooses a tile template from each FlightTileModel's TemplateType. Six templates are assigned
 * through the public properties. The split template is built inside the selector from
 * SplitViewCell and is also the fallback for any value not listed.
 */
using System;using IxdaLix.Enums;

namespace IxdaLix.DataTemplateSelectors
{
    public class FlightTileDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// This template is created once per selector instance and cannot be reassigned, so Split
        /// and unlisted types resolve to a template even when no property was set.
        /// </summary>
        private readonly DataTemplate SplitTemplate = new DataTemplate(typeof(SplitViewCell));

        public DataTemplate FlightImageTemplate { get; set; }
        public DataTemplate SecurityTemplate { get; set; }
        public DataTemplate UntilDepartureTemplate { get; set; }
        public DataTemplate CheckInTemplate { get; set; }
        public DataTemplate BaggageBeltTemplate { get; set; }
        public DataTemplate UntilArrivalTemplate { get; set; }

        /// <summary>
        /// A listed type whose property was never assigned makes this return null for that item.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var type = ((ViewModels.FlightTileModel)item).TemplateType;

            return type switch
            {
                FlightTileTemplate.FlightImage => FlightImageTemplate,
                FlightTileTemplate.Split => SplitTemplate,
                FlightTileTemplate.Security => SecurityTemplate,
                FlightTileTemplate.UntilDeparture => UntilDepartureTemplate,
                FlightTileTemplate.BaggageBelt => BaggageBeltTemplate,
                FlightTileTemplate.UntilArrival => UntilArrivalTemplate,
                FlightTileTemplate.CheckIn => CheckInTemplate,
                _ => SplitTemplate,
            };
        }
    }
}
