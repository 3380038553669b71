/*
 * Runs a callback on several threads at once and blocks until all of them are done. It either
 * starts new background threads and joins them, or queues thread-pool work items and counts their
 * completions in a shared counter. The job-range overloads call XMath.Partitionate for each thread
 * index to give every callback a contiguous start and length, and they start no worker for an
 * empty partition. DoInThread and ExecuteOnSTAThread run one piece of code on a separate thread,
 * STA by default, and shut down any WPF dispatcher that thread created before it ends.
 * SleepAfterTickChange keeps sleeping while another thread moves a shared reference tick value
 * forward.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Windows.Threading;
using TordaNex.Utilities.Common.Math;

namespace TordaNex.Utilities.Common.Threading
{
    /// <summary>
    /// Shortcut methods for multithreading.
    /// </summary>
    public static class XThread
    {
        /// <summary>
        /// Returns the current processor count minuse one.
        /// This is useful for parallel processes, because some
        /// threads are probably already in use.
        /// </summary>
        public static int SuggestedParallelThreadCount
        {
            get
            {
                // The value -1 marks "not computed yet". The first call caches ProcessorCount
                // minus one, but never less than 1, so a single-core machine still gets 1.
                // Concurrent first calls simply compute the same value.
                if (s_parallelThreads == -1)
                {
                    s_parallelThreads = System.Math.Max(1, Environment.ProcessorCount - 1);
                }
                return s_parallelThreads;
            }
        }
        /// <summary>
        /// The cache is per process and never reset, so a later change in the processor count is
        /// not picked up.
        /// </summary>
        static int s_parallelThreads = -1;

        /// <summary>
        /// This normalises a thread count for every MultiThread overload: negative counts throw,
        /// and 0 becomes Environment.ProcessorCount, so afterwards the count is always at least 1.
        /// </summary>
        static void CorrectThreadNum(ref int numThreads)
        {
            if (numThreads < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(numThreads));
            }
            if (numThreads == 0)
            {
                numThreads = Environment.ProcessorCount;
            }
        }

        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, Action{int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(int numThreads, ApartmentState? apartmentState, ThreadPriority priority, Action<int, int> func, bool inCurrentThreadFallback = false)
        {
            // Correction and validation run before the null check, so a negative count throws even
            // when func is null.
            CorrectThreadNum(ref numThreads);
            if (func == null)
            {
                return;
            }
            // After correction the count is at least 1, so this path is taken only for exactly one
            // thread with fallback requested. Without fallback, even a single worker runs on its
            // own new thread while the caller blocks.
            if (numThreads <= 1 & inCurrentThreadFallback)
            {
                func(0, 1);
                return;
            }
            var threads = new Thread[numThreads];
            for (int i = 0; i < numThreads; i++)
            {
                // The thread index is passed through Start as the object parameter. The for loop's
                // i is one variable shared by all closures, so capturing it directly could give
                // several threads the same, later index.
                threads[i] = new Thread(index => func((int)index, numThreads))
                {
                    Priority = priority,
                    IsBackground = true,
                    Name = "XThread" + i.ToString(),
                };
                // A null apartment state leaves the runtime default. SetApartmentState must be
                // called before Start.
                if (apartmentState != null)
                {
                    threads[i].SetApartmentState(apartmentState.Value);
                }
                threads[i].Start(i);
            }
            // All threads are started before any Join, so the workers run concurrently, and the
            // call returns only after the last one finishes.
            foreach (var t in threads)
            {
                t.Join();
            }
        }
        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, Action{int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(ApartmentState? apartmentState, ThreadPriority priority, Action<int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThread(0, apartmentState, priority, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, Action{int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(ApartmentState apartmentState, Action<int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThread(0, apartmentState, ThreadPriority.BelowNormal, func, inCurrentThreadFallback);
        }

        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, int, Action{int, int, int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(int numThreads, ApartmentState? apartmentState, ThreadPriority priority, int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            CorrectThreadNum(ref numThreads);
            if (func == null)
            {
                return;
            }
            if (numThreads <= 1 & inCurrentThreadFallback)
            {
                // With fallback the whole range, start 0 and length numJobs, is processed in the
                // calling thread as thread 0 of 1.
                func(0, 1, 0, numJobs);
                return;
            }
            var threads = new Thread[numThreads];
            for (int i = 0; i < numThreads; i++)
            {

                // Partitions run in index order, and once one is empty every later one is empty
                // too. For example, 2 jobs on 4 threads start threads 0 and 1, each with one job,
                // and then stop, leaving slots 2 and 3 null.
                if (!XMath.Partitionate(numJobs, i, numThreads, out var s, out var l))
                {
                    break;
                }
                // s and l are declared inside the loop body, so each closure captures its own
                // partition. The callback still receives the requested numThreads as the total,
                // even when fewer threads were started.
                threads[i] = new Thread((index) => func((int)index, numThreads, s, l))
                {
                    Priority = priority,
                    IsBackground = true,
                    Name = "XThread" + i.ToString(),
                };
                if (apartmentState != null)
                {
                    threads[i].SetApartmentState(apartmentState.Value);
                }
                threads[i].Start(i);
            }
            foreach (var t in threads)
            {
                // The null-conditional skips the slots left empty by the early break.
                t?.Join();
            }
        }
        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, int, Action{int, int, int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(ApartmentState? apartmentState, ThreadPriority priority, int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThread(0, apartmentState, priority, numJobs, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, int, Action{int, int, int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(ApartmentState apartmentState, int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThread(0, apartmentState, ThreadPriority.BelowNormal, numJobs, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Overload of method <see cref="MultiThread(int, ApartmentState?, ThreadPriority, int, Action{int, int, int, int}, bool)"/>.
        /// </summary>
        public static void MultiThread(int numThreads, int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThread(numThreads, null, ThreadPriority.Normal, numJobs, func, inCurrentThreadFallback);
        }

        /// <summary>
        /// Overload of method <see cref="MultiThreadThreadPool(int, ThreadPriority, Action{int, int}, bool)"/>.
        /// </summary>
        public static void MultiThreadThreadPool(Action<int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThreadThreadPool(0, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Overload of method <see cref="MultiThreadThreadPool(int, ThreadPriority, Action{int, int}, bool)"/>.
        /// </summary>
        public static void MultiThreadThreadPool(int numThreads, Action<int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThreadThreadPool(numThreads, ThreadPriority.BelowNormal, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Executes a given function numThread-times concurrently. The current thread waits
        /// until all threads are finished. The thread-pool is used. Thus, this method
        /// can consume thousands of iterations/jobs, to append to the thread-pool on quasi-serial execution.
        /// </summary>
        /// <param name="numThreads">The number of concurrent threads to use. Use 0 for <see cref="Environment.ProcessorCount"/>. This should be lower than the maximum pool size.</param>
        /// <param name="priority">The priority to use if a new thread needs to be spawned.</param>
        /// <param name="func">The function to be executed. The first given param is the index of the current thread, the second number is the total number of threads that execute the given function.</param>
        /// <param name="inCurrentThreadFallback">Set to true to fallback to current thread if no parallelization can be performed.</param>
        public static void MultiThreadThreadPool(int numThreads, ThreadPriority priority, Action<int, int> func, bool inCurrentThreadFallback = false)
        {
            // Same contract as the thread version, but the workers run on thread-pool threads, so
            // the count should stay below the pool's maximum or some items wait for free pool
            // threads.
            CorrectThreadNum(ref numThreads);
            if (func == null)
            {
                return;
            }
            if (numThreads <= 1 & inCurrentThreadFallback)
            {
                func(0, 1);
                return;
            }
            // A one-element array gives all work items and the waiting thread one shared integer
            // that Interlocked can update by reference.
            int[] finished = new int[1];
            for (int i = 0; i < numThreads; i++)
            {
                ThreadPool.QueueUserWorkItem(index =>
                {
                    var thread = Thread.CurrentThread;
                    var prev_priority = thread.Priority;
                    // The pool thread's priority is raised or lowered only for the duration of
                    // func and then restored, because the same pool thread is reused for unrelated
                    // work afterwards.
                    thread.Priority = priority;

                    func((int)index, numThreads);
                    // The completion is counted before the priority is restored, so the caller may
                    // already return while the last pool thread is still resetting its priority.
                    Interlocked.Increment(ref finished[0]);

                    thread.Priority = prev_priority;
                }, i);
            }
            // The caller polls about once per millisecond until every queued item has counted
            // itself, instead of waiting on a handle.
            while (finished[0] != numThreads)
            {
                Thread.Sleep(1);
            }
        }
        /// <summary>
        /// Overload of method <see cref="MultiThreadThreadPool(int, int, ThreadPriority, Action{int, int, int, int}, bool)"/>.
        /// </summary>
        public static void MultiThreadThreadPool(int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThreadThreadPool(0, numJobs, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Overload of method <see cref="MultiThreadThreadPool(int, int, ThreadPriority, Action{int, int, int, int}, bool)"/>.
        /// </summary>
        public static void MultiThreadThreadPool(int numThreads, int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            MultiThreadThreadPool(numThreads, ThreadPriority.BelowNormal, numJobs, func, inCurrentThreadFallback);
        }
        /// <summary>
        /// Executes numJobs-jobs/iterations numThread-times concurrently. The current thread waits
        /// until all threads are finished. The thread-pool is used. Thus, this method
        /// can consume thousands of iterations/jobs, to append to the thread-pool on quasi-serial execution.
        /// </summary>
        /// <param name="numThreads">The number of concurrent threads to use. Use 0 for <see cref="Environment.ProcessorCount"/>. This should be lower than the maximum pool size.</param>
        /// <param name="priority">The priority of the threads.</param>
        /// <param name="numJobs">The total number of jobs, that shall be executed in numThreads.</param>
        /// <param name="func">The function to be executed. The function receives the index of the current thread,
            /// the number of total threads that execute the given function, and the start and length of 
            /// the parallelized iterations.
        /// </param>
        /// <param name="inCurrentThreadFallback">Set to true to fallback to current thread if no parallelization can be performed.</param>
        public static void MultiThreadThreadPool(int numThreads, ThreadPriority priority, int numJobs, Action<int, int, int, int> func, bool inCurrentThreadFallback = false)
        {
            CorrectThreadNum(ref numThreads);
            if (func == null)
            {
                return;
            }
            if (numThreads <= 1 & inCurrentThreadFallback)
            {
                func(0, 1, 0, numJobs);
                return;
            }
            int[] finished = new int[1];
            for (int i = 0; i < numThreads; i++)
            {
                // Each pool item gets its own contiguous slice of the job range. For example, 10
                // jobs on 3 threads give (0,3), (3,3) and (6,4).
                if (!XMath.Partitionate(numJobs, i, numThreads, out var s, out var l))
                {
                    // Partitions that will never be queued are counted as finished at once, so the
                    // wait below still ends at numThreads. For example, 2 jobs on 4 threads queue
                    // two items and add 2 here.
                    Interlocked.Add(ref finished[0], numThreads - i);
                    break;
                }
                ThreadPool.QueueUserWorkItem(index =>
                {
                    var thread = Thread.CurrentThread;
                    var prev_priority = thread.Priority;
                    thread.Priority = priority;

                    func((int)index, numThreads, s, l);
                    Interlocked.Increment(ref finished[0]);

                    thread.Priority = prev_priority;
                }, i);
            }
            // The loop ends only when the counter equals numThreads exactly, which holds because
            // every index is either queued and counted once or pre-counted above.
            while (finished[0] != numThreads)
            {
                Thread.Sleep(1);
            }
        }


        /// <summary>
        /// Executes a given function in a new thread. The current thread 
        /// waits until the new function is finished. Waiting is implemented with <see cref="Thread.Join()"/>.
        /// </summary>
        /// <param name="a">The action to perform in the new thread.</param>
        /// <param name="name">The new thread's name.</param>
        /// <param name="isBackground">The new thread's background state.</param>
        /// <param name="state">Specifies the state of the Component Object Model (COM) threading model.</param>
        public static void DoInThread(Action a, string name = null, bool isBackground = false, ApartmentState? state = ApartmentState.STA)
        {
            // The action runs on a dedicated thread whose apartment can differ from the caller's,
            // which is the reason to use this instead of a direct call.
            Thread t = new Thread(() => 
            {
                try
                {
                    a();
                }
                finally
                {
                    // The dispatcher cleanup runs on the new thread itself, even when the action
                    // throws, because Dispatcher.FromThread only finds the dispatcher of the
                    // thread it is asked about.
                    CleanupDispatcher(state);
                }
            });
            if (!string.IsNullOrEmpty(name))
            {
                t.Name = name;
            }
            // The caller blocks on Join below, so the background flag only matters if the process
            // ends while the thread is still running.
            t.IsBackground = isBackground;
            if (state.HasValue)
            {
                t.SetApartmentState(state.Value);
            }
            t.Start();
            t.Join();
        }

        /// <summary>
        /// Shutdown the dispatcher of the current thread if there is one.
        /// </summary>
        /// <param name="state">The apartment state to check</param>
        public static void CleanupDispatcher(ApartmentState? state = ApartmentState.STA)
        {
            // The shutdown runs when STA is passed explicitly, or when null is passed and the
            // current thread is actually STA; an explicit MTA skips it.
            if ((state == ApartmentState.STA && state.HasValue) || (!state.HasValue && Thread.CurrentThread.GetApartmentState() == ApartmentState.STA))
            {
                //shutdown dispatcher if we are in an STA environment, as not all threads get the dispatcher shutdown
                Dispatcher dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
                // FromThread yields null when this thread never created a dispatcher. A dispatcher
                // that is already shutting down or shut down is left alone, so repeated calls do
                // nothing.
                if (dispatcher != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
                {
                    // Invoking an empty operation at ApplicationIdle priority makes the thread
                    // process its queued operations of higher priority before InvokeShutdown is
                    // requested.
                    dispatcher.Invoke(() => { }, DispatcherPriority.ApplicationIdle);
                    dispatcher.InvokeShutdown();
                }
            }
        }

        /// <summary>
        /// Executes a given function in a new thread. The current thread 
        /// waits until the new function is finished. Waiting is implemented with <see cref="Thread.Join()"/>.
        /// </summary>
        /// <typeparam name="T">The return type.</typeparam>
        /// <param name="a">The function to perform in the new thread.</param>
        /// <param name="name">The new thread's name.</param>
        /// <param name="isBackground">The new thread's background state.</param>
        /// <param name="state">Specifies the state of the Component Object Model (COM) threading model.</param>
        /// <returns>The result of the given function.</returns>
        public static T DoInThread<T>(Func<T> a, string name = null, bool isBackground = false, ApartmentState? state = ApartmentState.STA)
        {
            // The result is written by the worker thread. Because Join completes before the
            // return, the caller sees the value assigned inside the thread, or default if no value
            // was assigned.
            T result = default;
            Thread t = new Thread(() => 
            {
                try
                {
                    result = a();
                }
                finally
                {
                    CleanupDispatcher(state);
                }
            });
            if (!string.IsNullOrEmpty(name))
            {
                t.Name = name;
            }
            t.IsBackground = isBackground;
            if (state.HasValue)
            {
                t.SetApartmentState(state.Value);
            }
            t.Start();
            t.Join();
            return result;
        }

        /// <summary>
        /// Execute action on an STA thread
        /// </summary>
        /// <remarks>
        /// If the current thread is already an STA thread the action is executed within this thread 
        /// otherwise a new STA thread is created
        /// </remarks>
        /// <param name="a"></param>
        public static void ExecuteOnSTAThread(Action a)
        {
            // A non-STA caller, such as a pool or MTA thread, gets a new STA thread and is blocked
            // until it finishes. An STA caller runs the action inline with no dispatcher cleanup.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                Thread t = new Thread(() =>
                {
                    try
                    {
                        a();
                    }
                    finally
                    {
                        CleanupDispatcher(ApartmentState.STA);
                    }
                });
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                t.Join();
            }
            else
                a();
        }

        /// <summary>
        /// Sleep for the given duration even if the performance counter <see cref="Stopwatch.GetTimestamp"/> has changed in the meantime
        /// </summary>
        /// <param name="millisecondsTimeout">The minimum amount of time to sleep</param>
        /// <param name="referenceTicks">The reference performance counter value</param>
        public static void SleepAfterTickChange(int millisecondsTimeout, ref long referenceTicks)
        {
            SleepAfterTickChange(TimeSpan.FromMilliseconds(millisecondsTimeout), ref referenceTicks);
        }
        /// <summary>
        /// Sleep for the given duration even if the performance counter <see cref="Stopwatch.GetTimestamp"/> has changed in the meantime
        /// </summary>
        /// <param name="timeout">The minimum amount of time to sleep</param>
        /// <param name="referenceTicks">The reference performance counter value</param>
        public static void SleepAfterTickChange(TimeSpan timeout, ref long referenceTicks)
        {
            // A negative timeout returns at once without sleeping. Zero still goes through one
            // Sleep(0) and the change check.
            if (timeout.Ticks < 0)
                return;
            // referenceTicks is owned by another thread that may move it during the sleep;
            // Interlocked.Read gives an atomic 64-bit read even in a 32-bit process.
            long referenceTicks_prev = Interlocked.Read(ref referenceTicks);
            Thread.Sleep(timeout);
            while (true)//constantly check whether the performance counter has changed 
            {
                // The loop ends only after a whole sleep during which the shared value stayed
                // unchanged.
                long now_ticks = Interlocked.Read(ref referenceTicks);
                if (now_ticks == referenceTicks_prev)
                    break;

                // The difference in the shared value is read as TimeSpan ticks of 100 ns. For
                // example, a change of 30000 gives 3 ms.
                TimeSpan remaining_time = new TimeSpan(System.Math.Abs(now_ticks - referenceTicks_prev));//the performance counter cannot change more than by timeout because the input process is halted for this period of time
                // The new value becomes the baseline, so the next round only reacts to changes
                // made during the following sleep.
                referenceTicks_prev = now_ticks;
                // The extra sleep is capped at the original timeout. With a 10 ms timeout, a
                // change worth 20 ms sleeps 10 ms, while a change worth 3 ms sleeps 3 ms.
                if (remaining_time >= timeout)
                {//the performance counter has changed by more of equal the time we went to sleep 
                    Thread.Sleep(timeout);
                }
                else//the performance counter has changed by less than the time we went to sleep; however, we may not be able to sleep less than this time because when we wake-up from sleep we can wake-up some seconds later
                {
                    Thread.Sleep(remaining_time);
                }
            }
        }
    }
}
