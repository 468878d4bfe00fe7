using System;
using System.Collections.Generic;
using IxdaLix.Extensions;
using IxdaLix.Models;
using IxdaLix.Services.Models;
using IxdaLix.Helpers;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using IxdaLix.Exceptions;
using IxdaLix.Resources.Strings;

namespace IxdaLix.Services
{
    public class TravelService : ITravelService
    {
        private const int ARCHIVE_HOURS = 3;
        private readonly IFollowFlightService _followFlightService;
        private readonly IFlightWebService _flightWebService;
        private readonly IPushService _pushService;

        /// <summary>
        /// Client that wants to subscribe to Sync event
        /// will receive a TravelsSyncedEventArgs when
        /// Synced event has been triggered
        /// </summary>
        public event EventHandler Synced;

        /// <summary>
        /// Inject dependencies for web service and push implementations
        /// </summary>
        /// <param name="earlybirdWebService"></param>
        /// <param name="flightWebService"></param>
        /// <param name="pushService"></param>
        public TravelService(IFollowFlightService earlybirdWebService,
                             IFlightWebService flightWebService,
                             IPushService pushService)
        {
            _followFlightService = earlybirdWebService;
            _flightWebService = flightWebService;
            _pushService = pushService;

            // The migration runs on construction, so stored data is already in the new format
            // before any other member is used.
            ConvertOldTravelsToFollowedTravels();
        }

        /// <summary>
        /// Adds a travel to the local database
        /// </summary>
        /// <param name="travel"></param>
        /// <returns></returns>
        public bool Add(Travel travel)
        {
            try
            {
                var localTravels = Settings.LocalFlights;
                localTravels.Add(new FollowedFlightTravel { Travel = travel, Added = true });
                // Reassigning is required to persist the change. Mutating the returned list alone
                // is not enough.
                Settings.LocalFlights = localTravels;
                return true;
            }
            catch (Exception)
            {
                // Any storage or serialization failure is reported as false instead of being
                // thrown.
                return false;
            }
        }

        /// <summary>
        /// Updates a travel to the local database
        /// </summary>
        /// <param name="travel"></param>
        /// <returns></returns>
        public bool Update(Travel travel)
        {
            try
            {
                // The entries are the same objects that are held in settings, so changes to Travel
                // apply to those items before the list is saved back.
                var localTravels = Settings.LocalFlights.ToList();
                // Every entry with a matching Id is replaced, including entries flagged Deleted.
                foreach (var localTravel in localTravels)
                {
                    if (localTravel.Travel.Id == travel.Id)
                    {
                        localTravel.Travel = travel;
                    }
                }
                Settings.LocalFlights = localTravels;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Marks a flight as deleted, but still synces should handle the
        /// deletion at a later time. This is because the sync can not happen
        /// when we delete
        /// </summary>
        /// <param name="travel"></param>
        /// <returns></returns>
        public bool Delete(Travel travel)
        {
            try
            {
                // The flag is set rather than removing the entry. Sync needs the entry to find the
                // remote flight and unsubscribe it.
                var localTravels = Settings.LocalFlights;
                foreach (var localTravel in localTravels)
                {
                    if (localTravel.Travel.Id == travel.Id)
                    {
                        localTravel.Deleted = true;
                        // PushSubscribed is cleared here. Because of that, the later unsubscribe
                        // in UpdateRemoteFlightsToLocal is skipped for flights deleted through
                        // this method.
                        localTravel.Added = localTravel.Synced = localTravel.Travel.PushSubscribed = false;
                    }
                }
                Settings.LocalFlights = localTravels;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Synces travels from remote and local
        /// 
        /// 1: There is no internet (torrent?) we can not do anything, return
        /// 2: There is no value returned from remote (timeout?) we sync local _AS_IS_ and return
        /// 3: We have values from remote, and we sync local database and remote database to correspond
        /// </summary>
        /// <returns></returns>
        public async Task Sync()
        {
            if (!await Utils.IsInternetConnectionAvailable())
            {
                // With no connection, listeners still get Synced with no error. The UI can then
                // stop waiting, and local data stays as it was.
                Synced?.Invoke(this, new TravelsSyncedEventArgs { ErrorMessage = null });
                return;
            }

            try
            {
                var remoteFlights = await _followFlightService.GetFlights();

                //Remote flights is null, we could not retrieve it, we must zero sync
                if (remoteFlights == null)
                {
                    // Here the remote list could not be read, so only flight details are refreshed
                    // and the add/delete flags stay untouched. Entries without a Travel are
                    // dropped from storage here.
                    var localFlights = Settings.LocalFlights?.Where(ft => ft.Travel != null).ToList() ?? new List<FollowedFlightTravel>();
                    var formattedFlights = await _flightWebService.FlightLegs(localFlights.Select(ft => ft.Travel.Flight?.Id).ToList());
                    foreach (var followedTravel in localFlights)
                    {
                        var updatedTravel = formattedFlights?.FirstOrDefault(ut => ut?.Id == followedTravel.Travel.Flight?.Id && !followedTravel.Deleted);
                        if(updatedTravel != null)
                        {
                            followedTravel.Travel.Flight = updatedTravel;
                        }
                    }
                    Settings.LocalFlights = localFlights;
                }
                else
                {
                    var distinctRemoteFlights = remoteFlights.Distinct();
                    var toBeDeletedLocally = new List<FollowedFlightTravel>();
                    var localTravels = GetLocalFlights();

                    var formattedList = await _flightWebService.FlightLegs(distinctRemoteFlights.Select(flight => flight.FlightLegId).ToList());

                    // This inner join keys on the flight leg id, compared case-insensitively. A
                    // remote flight with no matching leg from the flight web service is left out
                    // of travels. It is then treated as absent from remote in the passes below.
                    var travels = new List<FollowedFlightTravel>(distinctRemoteFlights.ToList()
                                                                                       .Join(formattedList,
                                                        eb => eb.FlightLegId?.ToUpper(),
                                                        leg => leg.Id.ToUpper(),
                                                        (eb, leg) => new FollowedFlightTravel { Travel = new Travel { Flight = leg, EarlyBirdFlight = eb, TravelContext = eb.Metadata?.Intention ?? default } })
                                                                                       .ToList());

                    // Order matters here. Both passes append to toBeDeletedLocally, and that list
                    // decides what is removed from keptLocalFlights below. Locally added flights
                    // are saved to remote before remote-only flights are subscribed.
                    await UpdateLocalFlightsFromRemote(localTravels, travels, toBeDeletedLocally);
                    await UpdateRemoteFlightsToLocal(localTravels, travels, toBeDeletedLocally, remoteFlights);

                    var keptLocalFlights = localTravels.ToList();
                    //take the flights to be deleted locally (expired at remote, or deleted here
                    //and removed at remote) out of the local flights; the rest are kept
                    foreach (var deleted in toBeDeletedLocally)
                    {
                        keptLocalFlights.Remove(deleted);
                    }

                    foreach (var followedTravel in keptLocalFlights.ToList().Where(ft => ft.Travel != null))
                    {
                        if (followedTravel?.Travel?.Flight == null)
                        {
                            keptLocalFlights.Remove(followedTravel);
                            continue;
                        }
                        var updatedTravel = travels.FirstOrDefault(ut => ut.Travel.Flight.Id == followedTravel.Travel?.Flight.Id && !followedTravel.Deleted);
                        if (updatedTravel != null)
                        {
                            followedTravel.Travel.Flight = updatedTravel.Travel.Flight;
                        }
                        // Leftover entries are kept and marked synced, except added flights not yet
                        // on remote and deleted flights still on remote, which keep their flags.
                        var inRemote = travels.Any(ut => ut.Travel.Id == followedTravel.Travel.Id);
                        if (!(followedTravel.Added && !inRemote) && !(followedTravel.Deleted && inRemote))
                        {
                            SetLocalFLightToSynced(followedTravel);
                        }
                    }

                    Settings.LocalFlights = keptLocalFlights;
                }
            }
            catch (PushNotificationSubscriptionException pnsEx)
            {
                this.AppCenterCrashReport(nameof(Sync), new TravelSyncExceptopn(pnsEx.Message, pnsEx));

                Synced?.Invoke(this, new TravelsSyncedEventArgs { ErrorMessage = pnsEx.StatusMessage });
                return;
            }
            catch (NoInternetException nEx)
            {
                this.AppCenterCrashReport(nameof(Sync), new TravelSyncExceptopn(nEx.Message, nEx));

                Synced?.Invoke(this, new TravelsSyncedEventArgs { ErrorMessage = Strings.Error_NoInternet_TextShort });
                return;
            }
            catch (Exception ex)
            {
                this.AppCenterCrashReport(nameof(Sync), new TravelSyncExceptopn(ex.Message, ex));

                Synced?.Invoke(this, new TravelsSyncedEventArgs { ErrorMessage = Strings.Error_CouldNotUpdateFlights });
                return;
            }
            // Reached only when no exception was thrown. Every path through Sync raises Synced
            // exactly once.
            Synced?.Invoke(this, new TravelsSyncedEventArgs());
        }

        /// <summary>
        /// Updates local flights with remote flights, so the user gets the correct information
        /// on their device
        /// </summary>
        /// <param name="localFlights"></param>
        /// <param name="travels"></param>
        /// <param name="toBeDeletedLocally"></param>
        /// <returns></returns>
        private async Task UpdateLocalFlightsFromRemote(List<FollowedFlightTravel> localFlights, List<FollowedFlightTravel> travels, List<FollowedFlightTravel> toBeDeletedLocally)
        {
            // A synced local flight missing from remote has expired or been removed there. An
            // added flight missing from remote is still waiting to be uploaded.
            foreach (var followedTravel in localFlights)
            {
                //We have some local flights that are already synced,
                //this happens when there are other flights added to the same tag
                //We do not need to perform any action, as when we get here they are already synced
                //The exception is if local has some flight that remote hasn't, which means that the flight
                //is deleted at remote (timed out), so we remove it
                if (followedTravel.Synced && travels.Find(ft => ft.Travel.Id == followedTravel.Travel.Id) == null)
                {
                    if (followedTravel.Travel.PushSubscribed)
                    {
                        try
                        {
                            // Unsubscribing is only attempted for flights within ARCHIVE_HOURS of
                            // arrival. Older or undated flights are assumed to have no live
                            // subscription, and they are still removed locally.
                            if (WithinArchieveLimit(followedTravel.Travel.Flight?.Arrival?.FlightArrivalDate))
                            {
                                await _pushService.Unsubscribe(followedTravel.Travel);
                            }
                        }
                        catch (Exception)
                        {
                            // Any unsubscribe failure aborts the whole sync. Sync reports this
                            // StatusMessage to listeners, and no local changes are persisted.
                            throw new PushNotificationSubscriptionException
                            {
                                StatusMessage = Strings.FlightPNSWebService_Unsubscribe_SyncError,
                            };
                        }
                    }
                    toBeDeletedLocally.Add(followedTravel);
                }
                //We have some local flights that are flagged as added and
                //are not synced with remote
                else if (followedTravel.Added && travels.Find(ft => ft.Travel.Id == followedTravel.Travel.Id) == null)
                {
                    if (await _followFlightService.SaveTravel(followedTravel.Travel))
                    {
                        // If SaveTravel returns false, the entry keeps Added = true and is retried
                        // on the next sync.
                        SetLocalFLightToSynced(followedTravel);
                    }
                }
            }
        }

        /// <summary>
        /// Updates remote flights with local flights
        /// 
        /// Remote flights must have subscriptions for these flights,
        /// and they must not be deleted locally
        /// </summary>
        /// <param name="localFlights"></param>
        /// <param name="travels"></param>
        /// <param name="toBeDeletedLocally"></param>
        /// <param name="remoteFlights"></param>
        /// <returns></returns>
        private async Task UpdateRemoteFlightsToLocal(List<FollowedFlightTravel> localFlights, List<FollowedFlightTravel> travels, List<FollowedFlightTravel> toBeDeletedLocally, List<EarlyBirdFlight> remoteFlights)
        {
            foreach (var travel in travels)
            {
                //We don't have the flight locally, we must re-subscribe it
                if (localFlights.Find(ft => ft.Travel.Id == travel.Travel.Id) == null)
                {
                    try
                    {
                        await _pushService.Subscribe(travel.Travel);
                        travel.Travel.PushSubscribed = true;
                    }
                    catch(PushNotificationSubscriptionException)
                    {
                        // Rethrown with a sync-specific message. Sync catches this type and
                        // surfaces StatusMessage instead of the generic error text.
                        throw new PushNotificationSubscriptionException
                        {
                            StatusMessage = Strings.FlightPNSWebService_Subscribe_SyncError,
                        };
                    }

                    SetLocalFLightToSynced(travel);
                    localFlights.Add(travel);
                }
                else
                {
                    //The flight is locally flagged as deleted, we must
                    //check and remove subscription for it (if we have one)
                    //and unfavorite it from favorite flights
                    var followedTravel = localFlights.Find(ft => ft.Travel.Id.Equals(travel.Travel.Id));
                    if (followedTravel != null && followedTravel.Deleted)
                    {
                        // Deletion sends the full remaining remote list, not just the removed
                        // flight. remoteFlights is mutated here, so each later deletion in this
                        // loop sends a list that already lacks the earlier ones.
                        remoteFlights.Remove(travels.First(f => f.Travel.Id.Equals(followedTravel.Travel.Id)).Travel.EarlyBirdFlight);
                        if (await _followFlightService.RemoveFlight(remoteFlights))
                        {
                            if (followedTravel.Travel.PushSubscribed)
                            {
                                try
                                {
                                    if (WithinArchieveLimit(followedTravel.Travel.Flight?.Arrival?.FlightArrivalDate))
                                    {

                                        await _pushService.Unsubscribe(followedTravel.Travel);
                                    }
                                }
                                catch (Exception)
                                {
                                    throw new PushNotificationSubscriptionException
                                    {
                                        StatusMessage = Strings.FlightPNSWebService_Unsubscribe_SyncError,
                                    };
                                }
                            }
                            toBeDeletedLocally.Add(followedTravel);
                        }
                    }
                }
            }
        }

        public List<Travel> Get()
        {
            // Only non-deleted flights that landed at most ARCHIVE_HOURS ago are listed. Flights
            // without an arrival date are excluded.
            return GetLocalFlights()
                .Select(ft => new { ft, arrivalDate = ft?.Travel?.Flight?.Arrival?.FlightArrivalDate })
                .Where(a => !a.ft.Deleted &&
                            WithinArchieveLimit(a.arrivalDate))
                .Select(a => a.ft.Travel).ToList();
        }

        private List<FollowedFlightTravel> GetLocalFlights()
        {
            if (Settings.LocalFlights == null)
            {
                return new List<FollowedFlightTravel>();
            }
            // Entries without a Travel are filtered out, so callers can dereference Travel safely.
            return Settings.LocalFlights.Where(ft => ft.Travel != null).ToList();
        }

        private void SetLocalFLightToSynced(FollowedFlightTravel followedTravel)
        {
            followedTravel.Deleted = followedTravel.Added = false;
            followedTravel.Synced = true;
        }

        /// <summary>
        /// True when the arrival is at most 3 hours before now, or in the future. For example, an
        /// arrival 2.5 hours ago gives 2.5 &lt;= 3, which is true, while 3.1 hours ago gives false.
        /// A null arrival gives false.
        /// </summary>
        private bool WithinArchieveLimit(DateTime? arrivalDate)
        {
            if (arrivalDate.HasValue)
            {
                // The arrival date is compared against UtcNow. This assumes FlightArrivalDate is
                // in UTC.
                return DateTime.UtcNow.Subtract(arrivalDate.Value).TotalHours <= ARCHIVE_HOURS;
            }
            return false;
        }

        private void ConvertOldTravelsToFollowedTravels()
        {
            // This is a one-time migration from the old JSON Flights setting. Old entries become
            // Added, so the next sync uploads them.
            var travels = Settings.Flights != null ? JsonConvert.DeserializeObject<List<Travel>>(Settings.Flights) : new List<Travel>();
            // An empty or null old list means there is nothing to migrate.
            if (travels == null || !travels.Any())
            {
                return;
            }

            var newTravels = GetLocalFlights();
            foreach (var travel in travels)
            {
                newTravels.Add(new FollowedFlightTravel { Travel = travel, Added = true });
            }
            Settings.LocalFlights = newTravels;
            // The old setting is cleared so the migration does not add the same flights again on
            // the next start.
            Settings.Flights = null;
        }

        public int TravelsCount()
        {
            return Get().Count;
        }
    }
}
