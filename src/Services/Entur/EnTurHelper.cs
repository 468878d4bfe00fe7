using IxdaLix.ViewModels.Entur;
using System;

namespace IxdaLix.Services.Entur
{
    public static class EnTurHelper
    {
        public static string GetStationBoardQuery(string fromPlace, DateTime departureBoardTime)
        {
            var quay = $"{{stopPlace(id: \"{EscapeGraphQlString(fromPlace)}\") {{ id name ";
            var callArgument = $"estimatedCalls(startTime: \"{departureBoardTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss+0000").Replace(".", ":")}\", timeRange: 24000, includeCancelledTrips: false, numberOfDepartures: 25)";
            var query = "{\n            realtime\n            aimedArrivalTime\n            aimedDepartureTime\n            expectedArrivalTime\n            expectedDepartureTime\n            date\n            forBoarding\n            forAlighting\n            destinationDisplay {\n              frontText\n            }\n            quay {\n              id\n            }\n            serviceJourney {\n              journeyPattern {\n                line {\n                  id\n                  name\n                  publicCode\n                  transportMode\n                  presentation {\n                    colour\n                    textColour\n                  }\n                  authority{\n                    name\n                  }\n                }\n            }\n            }\n            }}}";

            return $"{quay} {callArgument}{query}";
        }

        public static string GetRouteQuery(StopViewModel fromPace, StopViewModel toPlace, int numItineraries, string dateTime, bool arriveBy)
        {
            var routeQuery = @"query {trip(" + EnTurTrip(fromPace, toPlace) + ", arriveBy:" + arriveBy.ToString().ToLower() + ", numTripPatterns:" + numItineraries + ", dateTime:\"" + EscapeGraphQlString(dateTime.Replace(".", ":")) + "\") {tripPatterns {" +
                           @"
                      startTime
                      endTime
                      duration
                      walkDistance
                          legs {
                            realtime
                            aimedStartTime
                            expectedStartTime
                            aimedEndTime
                            expectedEndTime
                            mode
                            distance
                            duration
                            intermediateQuays{
                              name
                              latitude
                              longitude
                            }
                            situations {
                              id
                              advice{
                                value
                                language
                              }
                              summary{
                                value
                                language
                              }
                              description {
                                value
                                language
                              }
                              validityPeriod {
                                startTime
                                endTime
                              }
                              reportType
                            }
                            fromPlace{
                              name
                              latitude
                              longitude
                              quay{
                                name
                              }
                            }
                            toPlace{
                              name
                              latitude
                              longitude
                              quay{
                                name
                              }
                            }
                            line {
                              id
                              name
                              publicCode
                              authority {
                                name
                              }
                            }
                          }
                        }
                      }
                    }";

            return routeQuery;
        }

        private static string EnTurTrip(StopViewModel fromStop, StopViewModel toStop)
        {
            if (fromStop.EnTurId.Contains("NSR") && toStop.EnTurId.Contains("NSR"))
            {
                return $"from: {{place: \"{EscapeGraphQlString(fromStop.EnTurId)}\"}}, to: {{place: \"{EscapeGraphQlString(toStop.EnTurId)}\"}}";
            }
            else if (fromStop.EnTurId.Contains("NSR") && !toStop.EnTurId.Contains("NSR"))
            {
                return $"from: {{place: \"{EscapeGraphQlString(fromStop.EnTurId)}\"}}, to: {{coordinates: {{ latitude: {toStop.Location.Latitude.ToString().Replace(',', '.')} longitude: {toStop.Location.Longitude.ToString().Replace(',', '.')}}}}}";
            }
            else if (!fromStop.EnTurId.Contains("NSR") && toStop.EnTurId.Contains("NSR"))
            {
                return $"from: {{coordinates: {{ latitude: {fromStop.Location.Latitude.ToString().Replace(',', '.')} longitude: {fromStop.Location.Longitude.ToString().Replace(',', '.')}}}}}, to: {{place: \"{EscapeGraphQlString(toStop.EnTurId)}\"}}";
            }
            else
            {
                return $"from: {{coordinates: {{ latitude: {fromStop.Location.Latitude.ToString().Replace(',', '.')} longitude: {fromStop.Location.Longitude.ToString().Replace(',', '.')}}}}}, to: {{coordinates: {{ latitude: {toStop.Location.Latitude.ToString().Replace(',', '.')} longitude: {toStop.Location.Longitude.ToString().Replace(',', '.')}}}}}";
            }
        }

        private static string EscapeGraphQlString(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
