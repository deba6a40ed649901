/*
 * Turns batches of GPS locations into addresses, batches of structured or free-text addresses into
 * their first geocode match, and a list of waypoints into a route, each while a modal ProgressForm
 * is shown. Every public method gives ProgressForm an async work delegate, calls ShowDialog, and
 * reads the values the delegate's callbacks wrote once ShowDialog returns. On success the delegate
 * reports progress 100 and a null completion, and on a caught exception it reports that exception
 * through onComplete. The batch methods start one request per item through a Polly bulkhead sized
 * by MaxParallelization. The private helpers make one provider request each and pass either a
 * result or an error to a callback, so the callers never handle raw provider responses.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Metro;
using Polly;
using Polly.Bulkhead;
using RaldaNo.Common;
using RaldaNo.HereMap.DataProvider;
using RaldaNo.HereMap.DataProvider.GeoCoder;
using RaldaNo.HereMap.DataProvider.RouteCalculation;
using RaldaNo.HereMap.DataProvider.Topology;
using RaldaNo.Logger;
using RaldaNo.TDMapCore;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RaldaNo.GMap.Net
{
    public class BatchResolver
    {
        /// <summary>
        /// Логгер
        /// </summary>
        private static readonly ILogWrapper m_Log = LogWrapperManager.GetLogWrapper(MethodBase.GetCurrentMethod()
                                                                                              .DeclaringType);

        /// <summary>
        /// Static and shared by every caller. It is read only when a batch method creates its
        /// bulkhead, so a change affects later calls and not a batch that is already running. With
        /// the default of 4, at most four requests of one batch run at the same time.
        /// </summary>
        public static int MaxParallelization { get; set; } = 4;

        /// <summary>
        /// Reverse geocodes one location and always ends by calling processResult once, with either
        /// an address or an error, unless its continuation is cancelled. The continuation receives
        /// the response only when the provider task ran to completion, otherwise null, plus the
        /// base exception of a faulted task. A cancelled provider task therefore arrives as a null
        /// response with a null exception.
        /// </summary>
        private static async Task ResolveLocation(IMapLocation location,
                                                  CancellationToken token,
                                                  Action<IMapLocation, MapAddress, Exception> processResult)
        {
            // Taken before the first await so the caller's context, which may be null, can be
            // handed to ExecuteAction with the response and exception.
            var syncContext = SynchronizationContext.Current;
            await ReverseGeocodeProvider.Instance.ResolveAsync(new ReverseGeocodeRequest(location, 1, null),
                                                               token)
                                        .ContinueWith(result => TaskExtensions.ExecuteAction<IReverseGeocodeResponse>((r, ex) =>
                                                                                            {
                                                                                                // An exception from the task itself takes priority;
                                                                                                // the InnerException carried on the response is used
                                                                                                // only when the task had none.
                                                                                                var e = ex ?? r?.InnerException;
                                                                                                // Success needs all three conditions. A response
                                                                                                // with any other status takes the failure branch
                                                                                                // even when e is null, so the callback can get a
                                                                                                // null address together with a null exception.
                                                                                                if (e == null && r != null && r.StatusCode ==
                                                                                                    StatusCode.StatusCodeResult)
                                                                                                {
                                                                                                    // The callback gets the same location object that
                                                                                                    // was requested, which lets the caller match results
                                                                                                    // to inputs even though requests finish out of
                                                                                                    // order.
                                                                                                    processResult?.Invoke(location,
                                                                                                                          r.GetAddress(true),
                                                                                                                          null);
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    m_Log.ErrorFormat("Could not resolve location {0}",
                                                                                                                      location,
                                                                                                                      e);
                                                                                                    // The failure branch passes a null address and e,
                                                                                                    // which may itself be null, for example when the
                                                                                                    // provider task was cancelled or the status was not
                                                                                                    // a result.
                                                                                                    processResult?.Invoke(location,
                                                                                                                          null,
                                                                                                                          e);
                                                                                                }
                                                                                            },
                                                                                            result.Status == TaskStatus.RanToCompletion ? result.Result : null,
                                                                                            result.Exception?.GetBaseException(),
                                                                                            syncContext),
                                                     token).ConfigureAwait(false);
        }

        /// <summary>
        /// Forward geocodes one structured address and passes the full match list from
        /// GetAddressList(true, 0, 0) to the callback. It follows the same success and failure
        /// rules as ResolveLocation. Because the continuation is registered with the token,
        /// cancelling before the provider finishes cancels the continuation itself, so the callback
        /// is skipped and the await throws instead.
        /// </summary>
        private static async Task ResolveAddress(IMapAddress address,
                                                 CancellationToken token,
                                                 Action<List<MapAddressMatch>, Exception> processResult)
        {
            var syncContext = SynchronizationContext.Current;
            await GeocodeProvider.GetInstance("DEF", 50).ResolveAsync(new AddressGeocodeRequest(address, null, null), token)
                                 .ContinueWith(result => TaskExtensions.ExecuteAction<IGeocodeResponse>((r, ex) =>
                                                                                     {
                                                                                         // The task's own exception wins over the response's
                                                                                         // InnerException, as in ResolveLocation.
                                                                                         var e = ex ?? r?.InnerException;
                                                                                         if (e == null && r != null && r.StatusCode ==
                                                                                             StatusCode.StatusCodeResult)
                                                                                         {
                                                                                             processResult?.Invoke(r.GetAddressList(true, 0, 0),
                                                                                                                   null);
                                                                                         }
                                                                                         else
                                                                                         {
                                                                                             // Logs the input address, so a failure can be traced
                                                                                             // back to the item that caused it.
                                                                                             m_Log.ErrorFormat("Could not resolve address: {0}",
                                                                                                               address,
                                                                                                               e);
                                                                                             processResult?.Invoke(null,
                                                                                                                   e);
                                                                                         }
                                                                                     },
                                                                                     result.Status == TaskStatus.RanToCompletion ? result.Result : null,
                                                                                     result.Exception?.GetBaseException(),
                                                                                     syncContext),
                                                 token).ConfigureAwait(false);
        }

        /// <summary>
        /// Same as the structured overload except that a StringGeocodeRequest is built from the raw
        /// text, so the results come back in the same list shape.
        /// </summary>
        private static async Task ResolveAddress(string address,
                                                 CancellationToken token,
                                                 Action<List<MapAddressMatch>, Exception> processResult)
        {
            var syncContext = SynchronizationContext.Current;
            await GeocodeProvider.GetInstance("DEF", 50).ResolveAsync(new StringGeocodeRequest(address, null, null), token)
                                 .ContinueWith(result => TaskExtensions.ExecuteAction<IGeocodeResponse>((r, ex) =>
                                                                                     {
                                                                                         // The task's own exception wins over the response's
                                                                                         // InnerException.
                                                                                         var e = ex ?? r?.InnerException;
                                                                                         if (e == null && r != null && r.StatusCode ==
                                                                                             StatusCode.StatusCodeResult)
                                                                                         {
                                                                                             processResult?.Invoke(r.GetAddressList(true, 0, 0),
                                                                                                                   null);
                                                                                         }
                                                                                         else
                                                                                         {
                                                                                             m_Log.ErrorFormat("Could not resolve address: {0}",
                                                                                                               address,
                                                                                                               e);
                                                                                             // A null list together with a possibly null
                                                                                             // exception marks a failure to the caller.
                                                                                             processResult?.Invoke(null,
                                                                                                                   e);
                                                                                         }
                                                                                     },
                                                                                     result.Status == TaskStatus.RanToCompletion ? result.Result : null,
                                                                                     result.Exception?.GetBaseException(),
                                                                                     syncContext),
                                                 token).ConfigureAwait(false);
        }

        /// <summary>
        /// Resolves each location and delivers every address through processResult instead of
        /// returning them. The callback runs only for locations that resolved to a non-null
        /// address, and results arrive in completion order, not list order. It returns after the
        /// dialog closes. An empty list creates no tasks, so WhenAll completes at once and only
        /// progress 100 is reported.
        /// </summary>
        public static void ResolveLocations(List<IMapLocation> locations, Action<IMapLocation, MapAddress> processResult)
        {
            var workingTasks = new List<Task>();
            // A new bulkhead for each call, so batches running at the same time do not share
            // slots. The int.MaxValue queue means items waiting for a slot are in practice never
            // rejected.
            var bulkhead     = Policy.BulkheadAsync(MaxParallelization, int.MaxValue);
            // Counts finished items, including failures, so progress still reaches the total when
            // some lookups fail.
            var processed = 0;

            // The work delegate receives reporters for progress, status text and completion, plus
            // the CancellationTokenSource whose token is passed to every request.
            using (var progressForm = new ProgressForm("Resolving GPS Locations", 0, 100, async (progress, status, onComplete, cts) =>
            {
                try
                {
                    var token = cts.Token;
                    foreach (var location in locations)
                    {
                        // Cancellation is checked only while items are being queued. Tasks already
                        // added keep running, and returning here skips WhenAll and the completion
                        // report.
                        if (token.IsCancellationRequested)
                        {
                            m_Log.Debug("Cancellation requested! Exiting...");
                            status.Report("Task had been cancelled");
                            return;
                        }
                        else
                        {
                            status.Report("Working ... Please wait.");
                            // The task is added without awaiting it, so the loop queues every item
                            // at once and the bulkhead limits how many run.
                            workingTasks.Add(bulkhead.ExecuteAsync(async () => await ResolveLocation(location,
                                                                        token,
                                                                        (loc, addr, ex) =>
                                                                        {
                                                                            // Failures are only logged. The caller's callback
                                                                            // never sees them, so a location that fails is
                                                                            // simply missing from the results.
                                                                            if (ex != null)
                                                                            {
                                                                                m_Log.ErrorFormat("No variants, location resolved with exception: {0}",
                                                                                                  ex.GetExceptionMessage());
                                                                            }
                                                                            else if (addr == null)
                                                                            {
                                                                                m_Log.Info("No variants, result is empty");
                                                                            }
                                                                            else
                                                                            {
                                                                                m_Log.DebugFormat("Location: {0} resolved: {1}",
                                                                                                  loc,
                                                                                                  addr);
                                                                                // Uses the loop's location, which is the same object
                                                                                // ResolveLocation passes back as loc.
                                                                                processResult.Invoke(location, addr);
                                                                            }
                                                                            // Atomic, as callbacks can run in parallel when no
                                                                            // synchronization context was captured.
                                                                            Interlocked.Increment(ref processed);

                                                                            // Integer percentage of finished locations; the
                                                                            // explicit 100 after WhenAll covers rounding down.
                                                                            progress.Report(processed * 100 /
                                                                                            locations.Count);
                                                                        })
                                                                    .ConfigureAwait(false)));
                        }
                    }
                    // Waits for every queued lookup. If any task failed, for example because a
                    // continuation was cancelled, the first exception is rethrown here and
                    // reported by the catch, and progress 100 is not reported.
                    await Task.WhenAll(workingTasks);
                    progress.Report(100);
                    onComplete.Report(null);
                }
                catch (Exception ex)
                {
                    onComplete.Report(ex);
                }
            }, 0))
            {
                // The method blocks in ShowDialog, and it returns only after the dialog is closed.
                progressForm.ShowDialog();
            }
        }

        /// <summary>
        /// Geocodes structured addresses and returns an array aligned with the input, where slot i
        /// holds the first match for addresses[i] or null if there was none. For example, with
        /// three inputs where only the second resolves, the result is [null, match, null]. If no
        /// input resolves, or the list is empty, the method returns null instead of an array.
        /// </summary>
        public static MapAddress[] ResolveAddresses(List<MapAddress> addresses)
        {
            var workingTasks = new List<Task>();
            // A separate bulkhead for this call, sized from MaxParallelization at this moment.
            var bulkhead     = Policy.BulkheadAsync(MaxParallelization, int.MaxValue);
            var processed = 0;
            // Each callback writes only its own index, so concurrent callbacks never write the
            // same slot.
            var result = new MapAddress[addresses.Count];
            using (var progressForm = new ProgressForm($"Resolving {addresses.Count} Map Addresses", 0, 100, async (progress, status, onComplete, cts) =>
            {
                try
                {
                    var token = cts.Token;
                    for (int i = 0; i < addresses.Count; ++i)
                    {
                        // The for-loop variable is a single variable shared by all iterations.
                        // Without this copy, every callback would capture the final value of i and
                        // write past the slot it belongs to.
                        var idx = i;
                        var address = addresses[idx];
                        // The check runs only before queuing each item. Items already queued still
                        // run and fill their slots.
                        if (token.IsCancellationRequested)
                        {
                            m_Log.Debug("Cancellation requested! Exiting...");
                            status.Report("Task had been cancelled");
                            return;
                        }
                        else
                        {
                            status.Report("Working ... Please wait.");
                            workingTasks.Add(bulkhead.ExecuteAsync(async () => await ResolveAddress(address,
                                                                                                   token,
                                                                                                   (addr, ex) =>
                                                                                                   {
                                                                                                       // Exceptions, null lists and empty lists are only
                                                                                                       // logged, and each leaves this item's slot null.
                                                                                                       if (ex != null)
                                                                                                       {
                                                                                                           m_Log.ErrorFormat("No variants, address resolved with exception: {0}",
                                                                                                                             ex.GetExceptionMessage());
                                                                                                       }
                                                                                                       else if (addr == null)
                                                                                                       {
                                                                                                           m_Log.Warn("No variants, result is null");
                                                                                                       }
                                                                                                       else if (addr.Count == 0)
                                                                                                       {
                                                                                                           m_Log.Info("No variants, result is empty");
                                                                                                       }
                                                                                                       else
                                                                                                       {
                                                                                                           // Only the first, highest-ranked match is kept, and
                                                                                                           // any other suggestions are dropped.
                                                                                                           result[idx] = addr[0];
                                                                                                           m_Log.DebugFormat("Resolved: {0} Suggestions: {1}",
                                                                                                                             addr.Count > 0 ? addr[0].ToString() : "No variants",
                                                                                                                             addr.Count);
                                                                                                           status.Report($"Resolved {address}");
                                                                                                       }

                                                                                                       // Counted for every outcome so progress reaches 100
                                                                                                       // percent even when lookups fail.
                                                                                                       Interlocked.Increment(ref processed);

                                                                                                       // For example, after 3 of 7 items the report is 300
                                                                                                       // / 7 = 42.
                                                                                                       progress.Report(processed * 100 /
                                                                                                                       addresses.Count);
                                                                                                   })
                                                                                              .ConfigureAwait(false)));

                        }
                    }
                    // If any request throws, the exception skips the final reports and goes to the
                    // catch, and the slots filled so far are still returned after the dialog
                    // closes.
                    await Task.WhenAll(workingTasks);
                    progress.Report(100);
                    onComplete.Report(null);
                }
                catch(Exception ex)
                {
                    onComplete.Report(ex);
                }
            }, 0))
            {
                progressForm.ShowDialog();
            }

            // An array holding only nulls is turned into a null return value, so callers test for
            // null instead of scanning the array.
            var allNull = true;
            for(int i=0;i<addresses.Count;++i)
            {
                if(result[i]!=null)
                {
                    allNull = false;
                    break;
                }
            }
            // A non-null return can still contain null slots for the inputs that failed.
            return allNull ? null : result;
        }

        /// <summary>
        /// Same flow and return rules as the MapAddress overload, but each free-text string is sent
        /// as a StringGeocodeRequest. An empty list returns null.
        /// </summary>
        public static MapAddress[] ResolveAddresses(List<string> addresses)
        {
            var workingTasks = new List<Task>();
            var bulkhead     = Policy.BulkheadAsync(MaxParallelization, int.MaxValue);
            var processed    = 0;
            // Aligned with the input list, and each slot is written only by its own item's
            // callback.
            var result       = new MapAddress[addresses.Count];
            using (var progressForm = new ProgressForm($"Resolving {addresses.Count} Map Addresses", 0, 100, async (progress, status, onComplete, cts) =>
            {
                try
                {
                    var token = cts.Token;
                    for (int i = 0; i < addresses.Count; ++i)
                    {
                        // Copies the loop index so each callback writes its own slot.
                        var idx = i;
                        var address = addresses[idx];
                        if (token.IsCancellationRequested)
                        {
                            m_Log.Debug("Cancellation requested! Exiting...");
                            status.Report("Task had been cancelled");
                            return;
                        }
                        else
                        {
                            status.Report("Working ... Please wait.");
                            workingTasks.Add(bulkhead.ExecuteAsync(async () => await ResolveAddress(address,
                                                                                                   token,
                                                                                                   (addr, ex) =>
                                                                                                   {
                                                                                                       // Failures leave this item's slot null and are only
                                                                                                       // logged.
                                                                                                       if (ex != null)
                                                                                                       {
                                                                                                           m_Log.ErrorFormat("No variants, address resolved with exception: {0}",
                                                                                                                             ex.GetExceptionMessage());
                                                                                                       }
                                                                                                       else if (addr == null)
                                                                                                       {
                                                                                                           m_Log.Warn("No variants, result is null");
                                                                                                       }
                                                                                                       else if (addr.Count == 0)
                                                                                                       {
                                                                                                           m_Log.Info("No variants, result is empty");
                                                                                                       }
                                                                                                       else
                                                                                                       {
                                                                                                           // Keeps only the first match returned for this
                                                                                                           // string.
                                                                                                           result[idx] = addr[0];
                                                                                                           m_Log.DebugFormat("Resolved: {0} Suggestions: {1}",
                                                                                                                             addr.Count > 0 ? addr[0].ToString() : "No variants",
                                                                                                                             addr.Count);
                                                                                                           status.Report("Resolved " + address);
                                                                                                       }

                                                                                                       Interlocked.Increment(ref processed);

                                                                                                       // Integer division, so with 3 items the reports are
                                                                                                       // 33, 66 and 100.
                                                                                                       progress.Report(processed * 100 /
                                                                                                                       addresses.Count);
                                                                                                   })
                                                                                              .ConfigureAwait(false)));

                        }
                    }
                    // Waits for every queued item before the final reports are made.
                    await Task.WhenAll(workingTasks);
                    progress.Report(100);
                    onComplete.Report(null);
                }
                catch (Exception ex)
                {
                    onComplete.Report(ex);
                }
            }, 0))
            {
                progressForm.ShowDialog();
            }

            // The same all-null check as the other overload, which makes empty or wholly failed
            // batches return null.
            var allNull = true;
            for (int i = 0; i < addresses.Count; ++i)
            {
                if (result[i] != null)
                {
                    allNull = false;
                    break;
                }
            }
            return allNull ? null : result;
        }

        /// <summary>
        /// Requests one route through the given waypoints and returns its first route, or null when
        /// there is no usable response. The route is passed out only through the captured result
        /// variable, which is read once the dialog closes.
        /// </summary>
        public static RouteType CalculateDistance(params IMapLocation[] wayPoints)
        {
            // Set only inside the continuation on success; it stays null on every other path.
            RouteType result = null;
            using (var progressForm = new ProgressForm("Calculating travel time...", 0, 100, async (progress, status, onComplete, cts) =>
            {
                try
                {
                    // The continuation's return value is discarded. If the route task faulted or
                    // was cancelled, reading r.Result throws, the continuation faults, and the
                    // await rethrows into the catch that reports the error.
                    await RouteProvider.Instance
                        .GetRouteAsync(new SimpleRoutePostRequest(wayPoints,null,1), cts.Token)
                        .ContinueWith(r =>
                                     {
                                         // A completed task with a null response is reported as
                                         // NotFoundException. Returning here ends only the
                                         // continuation, so the code after the await still reports
                                         // progress 100 and a null completion.
                                         if(r?.Result == null)
                                         {
                                             onComplete.Report(new NotFoundException("Could not calculate travel time"));
                                             return null;
                                         }
                                         // A response that carries an InnerException is reported
                                         // as it is, and result stays null.
                                         if(r.Result.InnerException != null)
                                         {
                                             onComplete.Report(r.Result.InnerException);
                                         }
                                         else if(r.Result.StatusCode == StatusCode.StatusCodeResult && r.Result.Response != null)
                                         {
                                             // The route is kept only when the status is a result
                                             // and a response body is present; any other status
                                             // leaves result null.
                                             return result = r.Result.Response.FirstRoute();
                                         }
                                         return null;
                                     }).ConfigureAwait(false);
                    // Reached after every path of the continuation that did not throw, including
                    // the error paths above.
                    progress.Report(100);
                    onComplete.Report(null);
                }
                catch (Exception ex)
                {
                    onComplete.Report(ex);
                }
            }, 0))
            {
                progressForm.ShowDialog();
            }

            // Null unless the continuation found a first route before the dialog closed.
            return result;
        }
    }
}
