/*
 * Runs a fixed pool of background workers that take address-resolving tasks from a shared queue,
 * geocode each one and write the ranked guesses back onto the task. Callers add tasks with
 * EnqueueTask, and every worker waits on the same lock with Monitor.Wait until an item arrives. A
 * null item makes one worker exit. When a lookup yields no guesses and GT5CorrectSuburb is set,
 * the worker retries with altered copies of the address, and each retry's guesses are lowered by a
 * penalty. Dispose queues stop items and polls for up to 30 seconds, while AbortResolving cancels
 * the shared token and empties the queue.
 */
using RaldaNo.HereMap.DataProvider.ApiKeyManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RaldaNo.HereMap.DataProvider.Queues
{
    public class ResolversTaskQueue : IDisposable
    {
        public delegate void TaskCompletedDelegate(TDMapCore.IResolverTask task);
        private readonly object m_Locker = new object();
        private readonly Task[] m_Workers;

        private readonly Queue<TDMapCore.IResolverTask> m_TaskQ = new Queue<TDMapCore.IResolverTask>();
        private readonly CancellationTokenSource m_CTS;
        /// <summary>
        /// Changed only through Interlocked, around each task's lookups, so it counts tasks in
        /// progress rather than idle workers.
        /// </summary>
        private volatile int m_WorkingTasks = 0;

        public event TDMapCore.TaskQueueMessageDelegate OnTaskQueueMessage;
        public event TaskCompletedDelegate OnResolvingCompleted;
        /// <summary>
        /// Read without taking m_Locker, so the value can be out of date while workers dequeue.
        /// </summary>
        public int InQueueAmount => m_TaskQ.Count;
        /// <summary>
        /// A worker blocked in Monitor.Wait still counts as active; it stops counting only when its
        /// Resolver loop returns, faults or is cancelled.
        /// </summary>
        public int ActiveWorkers => m_Workers.Count(task => !task.IsCompleted && !task.IsCanceled && !task.IsFaulted);
        public bool UseNavigationPosition { get; }
        public int MaxGuesses { get; }
        public int MinRank { get; }
        /// <summary>
        /// Becomes false only after AbortResolving has called Cancel on the token source.
        /// </summary>
        public bool IsBusy => m_CTS != null && !m_CTS.IsCancellationRequested;
        /// <summary>
        /// Количество задач, которые сейчас обрабатываются (в процессе резолвинга)
        /// </summary>
        public int WorkingTasks => m_WorkingTasks;
        /// <summary>
        /// Static, so a change affects only queues constructed afterwards without explicit
        /// parameters.
        /// </summary>
        public static TDMapCore.ResolvingParametersEnum DefaultParameters { get; set; } =
            TDMapCore.ResolvingParametersEnum.GT5CorrectSuburb |
            TDMapCore.ResolvingParametersEnum.FillPolygonName |
            TDMapCore.ResolvingParametersEnum.FillStreetPolygonNames;
        public TDMapCore.ResolvingParametersEnum Parameters { get; set; }

        public ResolversTaskQueue(int workerCount, int maxGuesses = 10, int minRank = 96, TDMapCore.ResolvingParametersEnum? parameters = null, bool useNavigationPosition = true)
        {
            m_CTS = new CancellationTokenSource();

            UseNavigationPosition = useNavigationPosition;
            // MaxGuesses is at least 1. MinRank below 1 becomes -1 and above 100 becomes 100, e.g.
            // 0 gives -1, 150 gives 100, and 96 stays 96.
            MaxGuesses = maxGuesses < 1 ? 1 : maxGuesses;
            MinRank = minRank < 1 ? -1 : minRank > 100 ? 100 : minRank;
            Parameters = parameters ?? DefaultParameters;
            m_Workers = new Task[workerCount];
            // Create and start new tasks each backed by Resolver function.
            for (int i = 0; i < workerCount; i++)
            {
                // Each worker starts at once and blocks in Resolver until a task is queued; a
                // workerCount of 0 leaves no one to take tasks.
                m_Workers[i] = Task.Run(() => Resolver());
            }
        }
        public void Dispose()
        {
            Thread.Sleep(10);      
            // n is read once, so one null stop item is queued per worker alive at that moment.
            // Each null ends exactly one worker, after the tasks queued ahead of it.
            for (int i = 0, n = ActiveWorkers; i < n; i++)
            {
                EnqueueTask(null);
            }
            // 30 000 ms spent in 100 ms steps gives at most about 300 polls.
            int sleepWait = 30 * 1000;
            while (true)
            {
                if (sleepWait <= 0)
                {
                    int aliveCnt = 0;
                    foreach (Task task in m_Workers)
                    {
                        if (IsAlive(task))
                        {
                            aliveCnt++;
                        }
                    }
                    if (aliveCnt > 0)
                    {                        
                        // This is only reported; workers still running at timeout are not stopped
                        // here, and the token source stays undisposed for them.
                        OnTaskQueueMessage?.Invoke($"[{aliveCnt}] Resolver tasks was interrupted. Time is out.");
                        return;
                    }
                    break;
                }
                lock (m_Locker)
                {
                    // Waiting ends as soon as the queue is empty or no worker is active; workers
                    // may still be finishing the task they last dequeued.
                    if (m_TaskQ.Count == 0 || ActiveWorkers == 0)
                    {
                        break;
                    }
                }
                sleepWait -= 100;
                Thread.Sleep(100);
            }
            m_CTS?.Dispose();
        }
        public void AbortResolving()
        {
            // Later calls return here once the token is cancelled.
            if (IsBusy == false) return;
            // The source is shared, so this reaches every Resolve call in flight and every later
            // one on any worker.
            m_CTS.Cancel();
            CancelAllTasks();
        }
        public void EnqueueTask(TDMapCore.IResolverTask task)
        {
            lock (m_Locker)
            {
                // A null item is accepted and acts as the stop signal for one worker.
                m_TaskQ.Enqueue(task);
                // Pulse wakes a single waiting worker, matching the one item just added.
                Monitor.Pulse(m_Locker);
            }
        }
        public void CancelAllTasks()
        {
            lock (m_Locker)
            {
                m_TaskQ.Clear();
                // A worker woken with the queue now empty re-checks the count and goes back to
                // waiting.
                Monitor.Pulse(m_Locker);
            }
        }

        private void Resolver()
        {
            // Fetched once per worker and reused for every task it takes.
            GeocodeProvider geocodeProvider = GeocodeProvider.GetInstance("ResolverTaskQueue");

            while (true)
            {
                TDMapCore.IResolverTask task;
                lock (m_Locker)
                {
                    while (m_TaskQ.Count == 0) Monitor.Wait(m_Locker);
                    task = m_TaskQ.Dequeue();
                    if (task == null)
                    {
                        break;
                    }
                }
                try
                {
                    Interlocked.Increment(ref m_WorkingTasks);
                    // Results arrive through the ProcessResult callback; the GuessList checks
                    // below see only guesses that callback has added by the time Resolve returns.
                    geocodeProvider.Resolve(new GeoCoder.AddressGeocodeRequest(task.InputAddress),
                                              (result, ex) => ProcessResult(task, result, ex),
                                              m_CTS.Token);
                    // First fallback, which needs State, Suburb and Postcode all non-empty: it
                    // copies the input with Suburb blanked, and its guesses get penalty 3.
                    if (task.GuessList.Count == 0
                        && (Parameters & TDMapCore.ResolvingParametersEnum.GT5CorrectSuburb) == TDMapCore.ResolvingParametersEnum.GT5CorrectSuburb
                        && !string.IsNullOrEmpty(task.InputAddress.State)
                        && !string.IsNullOrEmpty(task.InputAddress.Suburb)
                        && !string.IsNullOrEmpty(task.InputAddress.Postcode))
                    {
                        var suburbAddress = new TDMapCore.MapAddress(null, true);
                        suburbAddress.Init(task.InputAddress, true);
                        suburbAddress.Suburb = string.Empty;
                        geocodeProvider.Resolve(new GeoCoder.AddressGeocodeRequest(suburbAddress),
                                                  (result, ex) => ProcessResult(task, result, ex, 3),
                                                  m_CTS.Token);
                        if (task.GuessList.Count == 0)
                        {
                            // Second fallback, reached only if the blank-suburb attempt found
                            // nothing: it keeps Suburb, blanks Postcode and applies penalty 1.
                            suburbAddress = new TDMapCore.MapAddress(null, true);
                            suburbAddress.Init(task.InputAddress, true);
                            suburbAddress.Postcode = string.Empty;
                            geocodeProvider.Resolve(new GeoCoder.AddressGeocodeRequest(suburbAddress),
                                                      (result, ex) => ProcessResult(task, result, ex, 1),
                                                      m_CTS.Token);
                        }
                    }
                    if (task.GuessList.Count == 0 && (Parameters & TDMapCore.ResolvingParametersEnum.GT5CorrectSuburb)
                        == TDMapCore.ResolvingParametersEnum.GT5CorrectSuburb
                        && !string.IsNullOrEmpty(task.InputAddress.Suburb))
                    {
                        // Last fallback: an address with only suburb, postcode, state and country.
                        // It is matched against this reduced address instead of the original
                        // input, with penalty 20, so a guess at 97 ends at 77.
                        var suburbAddress = new TDMapCore.MapAddress(null, true)
                        {
                            Suburb = task.InputAddress.Suburb,
                            Postcode = task.InputAddress.Postcode,
                            State = task.InputAddress.State,
                            Country = task.InputAddress.Country
                        };

                        geocodeProvider.Resolve(new GeoCoder.AddressGeocodeRequest(suburbAddress),
                                                  (result, ex) => ProcessResult(task, result, ex, 20, suburbAddress),
                                                  m_CTS.Token);
                    }
                }
                finally
                {
                    // If Resolve or ProcessResult throws, the counter stays balanced, the
                    // exception leaves Resolver and that worker's task faults without raising
                    // OnResolvingCompleted.
                    Interlocked.Decrement(ref m_WorkingTasks);
                }
                // Raised on the worker thread after all attempts, whether or not any guess was
                // found.
                OnResolvingCompleted?.Invoke(task);
            }
        }

        private bool IsAlive(Task task)
        {
            // Same test as ActiveWorkers, with a null check added.
            return task != null && !task.IsFaulted && !task.IsCanceled && !task.IsCompleted;
        }
        private void ProcessResult(TDMapCore.IResolverTask task, GeoCoder.IGeocodeResponse response, Exception ex, int penalty = 0, TDMapCore.IMapAddress inputAddress = null, int? minRank = null)
        {
            // Errors, non-OK replies and empty lists leave the task untouched, so Resolver's
            // GuessList.Count checks decide whether a fallback runs.
            if (ex != null)
            {
                return;
            }
            if (response.StatusCode != System.Net.HttpStatusCode.OK || !response.HasResponse)
            {
                return;
            }
            // No caller in this class passes minRank, so the queue-wide MinRank applies here and
            // in the match below.
            var list = response.GetAddressList(
                UseNavigationPosition,
                MaxGuesses,
                minRank ?? MinRank);
            if (list.Count == 0)
            {
                return;
            }

            var isFillPolyName = (Parameters & TDMapCore.ResolvingParametersEnum.FillPolygonName) == TDMapCore.ResolvingParametersEnum.FillPolygonName;
            var isFillStreetPolyName = (Parameters & TDMapCore.ResolvingParametersEnum.FillStreetPolygonNames) == TDMapCore.ResolvingParametersEnum.FillStreetPolygonNames;
            // Original and Suburb are always compared. Street detail is StreetAll when
            // FillStreetPolygonNames is set and StreetFullname otherwise.
            var match = new TDMapCore.AddressMatch(inputAddress ?? task.InputAddress, TDMapCore.EnumAddrPart.Original | (isFillStreetPolyName ? TDMapCore.EnumAddrPart.StreetAll : TDMapCore.EnumAddrPart.StreetFullname) | TDMapCore.EnumAddrPart.Suburb | (isFillPolyName ? TDMapCore.EnumAddrPart.FillPolygonNames : 0), minRank ?? MinRank);
            foreach (var result in list)
            {
                match.AddResult(result);
            }
            var matchedAddresses = match.GetResult();
            // Every call that gets a non-empty address list overwrites OutputAddress, with its top
            // match or with null.
            task.OutputAddress = matchedAddresses.Count > 0 ? new TDMapCore.MapAddressView(matchedAddresses[0]) : null;

            foreach (var address in matchedAddresses)
            {
                // With penalty 0 the direct lookup keeps its probabilities; fallback guesses rank
                // lower by 1, 3 or 20.
                address.Probability -= penalty;
                task.GuessList.Add(new TDMapCore.MapAddressView(address));
            }
        }
    }
}
