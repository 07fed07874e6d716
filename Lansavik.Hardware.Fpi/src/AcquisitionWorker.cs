/*
 * Schedules periodic reads of acquisition channels on one background thread per port. GetInstance
 * hands out one shared worker per port name. Add registers a channel keyed by serial number and
 * channel number, works out its wait time from the rate, queues it as due now and starts or
 * resumes the thread; Remove drops it and pauses the thread once none remain. The thread takes the
 * channel whose due time has come, reads it through its controller and queues it again one wait
 * time later, sleeping on a wake-up event until the next one is due. Channel list, queue and error
 * counts are shared between caller threads and the worker under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Lansavik.Communication;

namespace Lansavik.Hardware.Fpi
{
    public sealed class AcquisitionWorker
    {
        #region Fields

        /// <summary>
        /// One registered channel: its wait time in milliseconds between reads, the controller that
        /// reads it and its count of errors since the last successful read.
        /// </summary>
        class AcquisitionChannel
        {
            public string SerialNumber;
            public int ChannelNumber;
            public double Period;
            public int WaitTime;
            public IAcquisitionController Controller;
            public int ErrorCount;

            /// <summary>
            /// Two channels are equal when serial number and channel number match, so List Contains
            /// and Remove find a channel by those two values, not by reference.
            /// </summary>
            public override bool Equals(Object obj)
            {
                bool isEqual = false;

                if(obj is AcquisitionChannel)
                {
                    isEqual = SerialNumber == (obj as AcquisitionChannel).SerialNumber;
                    isEqual &= ChannelNumber == (obj as AcquisitionChannel).ChannelNumber;
                }

                return isEqual;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        private bool pDisposed = false;
        private Thread pWorkerThread;
        private volatile bool pPauseExecution;
        /// <summary>
        /// Set by the thread as it leaves Execute, so Start knows a still-alive thread is finishing
        /// and joins it before starting another.
        /// </summary>
        private volatile bool pStopingExecution;
        private List<AcquisitionChannel> pAcquisitionChannelList = new List<AcquisitionChannel>();
        private AutoResetEvent pWorkToDoEvent = new AutoResetEvent(false);
        private AutoResetEvent pWakeUpEvent = new AutoResetEvent(false);
        private ManualResetEvent pExitThreadEvent = new ManualResetEvent(false);
        /// <summary>
        /// WaitAny returns the index of the signalled handle, so the work event must stay at 0 and
        /// the exit event at 1, the index Execute tests.
        /// </summary>
        private WaitHandle[] pEventArray = new WaitHandle[2];
        /// <summary>
        /// Each channel's priority is the DateTime tick count at which it is next due; Execute
        /// reads the head channel once that priority is no later than now.
        /// </summary>
        private PriorityQueue<AcquisitionChannel, long> pChannelsQueue = new PriorityQueue<AcquisitionChannel, long>(new ReverseComparer<long>());
        private object pThreadLocking = new object();
        private string pPortName;

        /// <summary>
        /// One worker per port name, shared by every caller of GetInstance and removed from here by
        /// Dispose.
        /// </summary>
        private static readonly List<AcquisitionWorker> pInstances = new List<AcquisitionWorker>();

        #endregion

        #region Constructors

        private AcquisitionWorker()
        {
            pEventArray[0] = pWorkToDoEvent;
            pEventArray[1] = pExitThreadEvent;
        }

        /// <summary>
        /// Runs Dispose and ignores any exception it throws.
        /// </summary>
        ~AcquisitionWorker()
        {
            try { Dispose(); }
            catch { }
        }

        #endregion

        #region Properties

        public string PortName
        {
            get { return pPortName; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the worker for the protocol's port name on first request; later calls with the
        /// same name get that same instance.
        /// </summary>
        public static AcquisitionWorker GetInstance(ProtocolBase protocol)
        {
            if(pInstances.Where(p => p.PortName == protocol.Port.Configuration.Name).Count() == 0)
            {
                pInstances.Add(new AcquisitionWorker { pPortName = protocol.Port.Configuration.Name });
            }

            return pInstances.Where(p => p.PortName == protocol.Port.Configuration.Name).FirstOrDefault();
        }

        public void Add(string serialNumber, int channelNumber, double rate, IAcquisitionController controller)
        {
            int channels;

            lock (pThreadLocking)
            {
                // Counted before adding: the first channel on an empty worker, like any add while
                // paused, leads to Start once the lock is released.
                channels = pAcquisitionChannelList.Count();

                // A channel already registered is ignored, so its handler is not subscribed twice,
                // but the wake-up and Start below still run.
                if(pAcquisitionChannelList.Where(a => a.SerialNumber == serialNumber && a.ChannelNumber == channelNumber).Count() == 0)
                {
                    double period = 0, temp;
                    int waitTime = 0;

                    // Period is milliseconds between samples; a rate of zero leaves it 0, which
                    // falls in the first band and gives the minimum wait of 1 ms.
                    if(rate != 0)
                    {
                        period = 1000 / rate;
                    }

                    // Wait time grows piecewise with the period and the bands meet at their edges:
                    // period 1 gives 50 ms, period 5 (rate 200) gives (int)(55.56 + 38.889) = 94,
                    // period 10 gives 150, period 100 gives 299, period 1000 gives 500 and period
                    // 10000 gives 5000.
                    if (period <= 1)
                    {
                        temp = 60 * period - 10;
                        waitTime = (temp < 1) ? 1 : (int)temp;
                    }
                    else if (period <= 10)
                    {
                        waitTime = (int)(11.11111111111111 * period + 38.889);
                    }
                    else if (period <= 100)
                    {
                        waitTime = (int)(1.6666666666666667 * period + 133.33);
                    }
                    else if (period <= 1000)
                    {
                        waitTime = (int)(0.2222222222222222 * period + 278);
                    }
                    else
                    {
                        waitTime = (int)(period * 0.5);
                    }

                    // Caps long periods: a rate of 0.001 gives period 1,000,000, and half of it,
                    // 500,000, is cut to 60,000 ms.
                    if (waitTime > 60000)
                    {
                        waitTime = 60000;
                    }

                    var item = new AcquisitionChannel
                    {
                        SerialNumber = serialNumber,
                        ChannelNumber = channelNumber,
                        Period = period,
                        WaitTime = waitTime,
                        Controller = controller
                    };

                    controller.AcquisitionError += new AcquisitionErrorEventHandler(OnAcquisitionError);

                    pAcquisitionChannelList.Add(item);

                    if (!pChannelsQueue.Contains(item))
                    {
                        // Due time is now, so the thread reads the new channel on its next pass.
                        pChannelsQueue.Enqueue(item, DateTime.Now.Ticks);
                    }
                }

                // Wakes the thread from its timed wait so it rechecks the queue head at once
                // instead of sleeping until the old due time.
                pWakeUpEvent.Set();
            }

            if(channels == 0 || pPauseExecution)
            {
                Start();
            }
        }

        public void Remove(string serialNumber, int channelNumber)
        {
            lock (pThreadLocking)
            {
                AcquisitionChannel channel = pAcquisitionChannelList.Where(a => a.SerialNumber == serialNumber && a.ChannelNumber == channelNumber).FirstOrDefault();

                if (channel != null)
                {
                    if (channel.Controller != null)
                    {
                        // Delegates compare by target and method, so a new delegate for the same
                        // handler unsubscribes the one Add attached.
                        channel.Controller.AcquisitionError -= new AcquisitionErrorEventHandler(OnAcquisitionError);
                    }
                    pAcquisitionChannelList.Remove(channel);
                    // The worker may have dequeued the channel for a read at this moment, so it is
                    // not found in the queue; removing it from the list still suffices, as the
                    // worker re-queues only channels still listed.
                    try
                    {
                        pChannelsQueue.Remove(channel);
                    }
                    catch
                    {
                    }
                }

                // The last removal pauses the thread, which then waits for Start; otherwise the
                // wake-up lets it recompute its wait without the removed channel.
                if (pAcquisitionChannelList.Count == 0)
                {
                    Pause();
                }
                else
                {
                    pWakeUpEvent.Set();
                }
            }
        }

        /// <summary>
        /// True only while the thread is not paused and the channel is registered.
        /// </summary>
        public bool OnAcquisition(string serialNumber, int channelNumber)
        {
            lock (pThreadLocking)
            {
                if (!pPauseExecution && pAcquisitionChannelList.Where(a => a.SerialNumber == serialNumber && a.ChannelNumber == channelNumber).Count() > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Does nothing while channels remain; with none, pauses the thread and signals it to leave
        /// Execute.
        /// </summary>
        public void Stop()
        {
            lock (pThreadLocking)
            {
                if (pAcquisitionChannelList.Count == 0)
                {
                    Pause();
                    pExitThreadEvent.Set();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Thread control

        private void Start()
        {
            // A thread that has left its loop but not yet ended is joined, so a fresh one can be
            // created below.
            if ((pWorkerThread != null) && pWorkerThread.IsAlive && pStopingExecution)
            {
                pWorkerThread.Join();
            }

            if (pWorkerThread == null || !pWorkerThread.IsAlive)
            {
                pWorkerThread = new Thread(Execute);
                pWorkerThread.Name = "Acquisition worker thread " + PortName;
                pWorkerThread.IsBackground = true;
                pWorkerThread.Priority = ThreadPriority.Normal;
                pPauseExecution = false;
                // The exit event is manual-reset and stays set from an earlier Stop until cleared
                // here; otherwise the new thread would end at once.
                pExitThreadEvent.Reset();
                pWorkerThread.Start();
            }
            pPauseExecution = false;
            // Wakes a thread blocked in WaitAny after a pause; the flag is cleared first so its
            // run loop proceeds.
            pWorkToDoEvent.Set();
        }

        private void Pause()
        {
            // Only sets the flag: the thread finishes its current pass and returns to WaitAny,
            // since no event is signalled.
            pPauseExecution = true;
        }

        #endregion

        #region Execute thread

        private void Execute()
        {
            pStopingExecution = false;

            IAcquisitionController controller;
            int channel, waitTime;
            long nextRun;
            uint rawValue, rawLevel;

            AcquisitionChannel item;
            DateTime now;
            int waitInterval;

            // Two seconds ahead (20,000,000 ticks of 100 ns); used below to yield the processor
            // once the loop has run that long without waiting.
            long limitCounter = DateTime.Now.Ticks + 20000000;

            while (!pExitThreadEvent.WaitOne(0, false))
            {
                // Index 0 (work to do) enters the run loop; index 1 (exit) leaves this loop so the
                // outer check ends the thread. If both are set WaitAny returns 0, the paused loop
                // is skipped and the next WaitAny returns 1.
                while (WaitHandle.WaitAny(pEventArray) != 1)
                {
                    while (!pPauseExecution)
                    {
                        // Any exception in a pass is swallowed so the thread keeps running.
                        try
                        {
                            if (pChannelsQueue.Count > 0)
                            {
                                var head = pChannelsQueue.Peek();

                                if (head.Priority <= DateTime.Now.Ticks)
                                {
                                    lock (pThreadLocking)
                                    {
                                        // Dequeued under the lock so Add and Remove cannot change
                                        // the queue at the same moment; the read itself runs
                                        // outside the lock.
                                        head = pChannelsQueue.Dequeue();
                                        item = head.Value;
                                    }
                                    controller = item.Controller;
                                    channel = item.ChannelNumber;
                                    waitTime = item.WaitTime;
                                    rawValue = rawLevel = 0;

                                    now = DateTime.Now;

                                    // The channel goes back in the queue even when the read
                                    // throws (an event handler may), so its reading goes on.
                                    try
                                    {
                                        if (controller.ReadAcquisitionData(channel, out rawValue, out rawLevel))
                                        {
                                            item.ErrorCount = 0;
                                            // While the value or level read is above 450 the
                                            // channel is read again at once, as long as the queue
                                            // head is not overdue by more than 100 ms; each repeat
                                            // moves now forward, and a failed read ends the
                                            // repeats.
                                            while ((rawValue > 450 || rawLevel > 450) && pChannelsQueue.Count > 0 && pChannelsQueue.Peek().Priority > DateTime.Now.AddMilliseconds(-100).Ticks)
                                            {
                                                now = DateTime.Now;
                                                if(!controller.ReadAcquisitionData(channel, out rawValue, out rawLevel))
                                                {
                                                    break;
                                                }
                                                item.ErrorCount = 0;
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        // The next due time counts from the start of the last
                                        // read: with a wait time of 94 ms and a read starting at
                                        // tick T, the channel is due at T + 940,000.
                                        nextRun = now.Ticks + TimeSpan.TicksPerMillisecond * waitTime;

                                        lock (pThreadLocking)
                                        {
                                            // A channel removed during the read is not queued
                                            // again.
                                            if(pAcquisitionChannelList.Contains(item))
                                            {
                                                pChannelsQueue.Enqueue(item, nextRun);
                                            }
                                        }
                                    }
                                }
                            }

                            if (pChannelsQueue.Count > 0)
                            {
                                nextRun = pChannelsQueue.Peek().Priority;
                                // Milliseconds until the head is due, less one: a head due 50.7 ms
                                // ahead is 507,000 ticks, 50 ms, and a wait of 49.
                                waitInterval = (int)((nextRun - DateTime.Now.Ticks) / TimeSpan.TicksPerMillisecond - 1);

                                if(waitInterval >= 0)
                                {
                                    // Add and Remove set the wake-up event to end this wait early.
                                    pWakeUpEvent.WaitOne(waitInterval);
                                    limitCounter = DateTime.Now.Ticks + 20000000;
                                }
                                else if(DateTime.Now.Ticks > limitCounter)
                                {
                                    // With the head already due the loop runs without waiting;
                                    // after two seconds of that, Sleep(0) gives up the rest of the
                                    // time slice.
                                    Thread.Sleep(0);
                                    limitCounter = DateTime.Now.Ticks + 20000000;
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            // Lets Start see that this thread is ending and join it.
            pStopingExecution = true;
        }

        private void OnAcquisitionError(object sender, AcquisitionErrorEventArgs e)
        {
            AcquisitionChannel item;
            lock (pThreadLocking)
            {
                // The channel is found from the event arguments, not from the sender.
                item = pAcquisitionChannelList.Where(a => a.SerialNumber == e.ModuleSerialNumber && a.ChannelNumber == e.ChannelNumber).FirstOrDefault();

                if (item != null)
                {
                    item.ErrorCount++;
                }
            }
            // After three errors the controller is told to stop the channel; a successful read
            // resets the count. Stop takes the controller's lock and then this worker's, so it is
            // called outside this worker's lock.
            if (item != null && item.Controller != null && item.ErrorCount >= 3)
            {
                item.Controller.Stop(item.ChannelNumber);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clearing the list first lets Stop, which acts only on an empty list, pause and end the
        /// thread; the worker then leaves the shared instance list, so the next GetInstance for its
        /// port creates a new one.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.pDisposed)
            {
                if (disposing)
                {
                    lock (pThreadLocking)
                    {
                        pAcquisitionChannelList.Clear();
                    }
                    Stop();
                    pInstances.Remove(this);
                }
            }
            pDisposed = true;
        }

        #endregion
    }
}
