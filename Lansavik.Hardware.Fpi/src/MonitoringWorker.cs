/*
 * Keeps one background polling worker per port name. Callers register channels (serial number plus
 * channel number, each with its controller), and the worker thread repeatedly asks each controller
 * to read its current value, then sleeps for an interval derived from the fastest refresh rate.
 * Adding the first channel, or adding while paused, starts or resumes the thread. Removing the
 * last channel pauses it, and Stop ends it only once no channels remain. The channel list is
 * guarded by its SyncRoot, and the thread is steered by volatile flags plus a work event and an
 * exit event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections;
using Lansavik.Communication;

namespace Lansavik.Hardware.Fpi
{
    public class MonitoringWorker : IDisposable
    {
        /// <summary>
        /// One registered channel; ErrorCount counts consecutive failed reads and goes back to zero
        /// on the next successful read.
        /// </summary>
        private class sMonitoringChannel
        {
            public string SerialNumber;
            public int ChannelNumber;
            public IMonitoringController Controller;
            public int ErrorCount;
        }
        
        private bool pDisposed = false; 
      
        private Thread                    pWorkerThread;
        private volatile bool             pPauseExecution;
        private volatile bool             pStopingExecution;
        private List<sMonitoringChannel>  pMonitoringChannelList;
        /// <summary>
        /// Polling interval in milliseconds, used until SetSleepTime first replaces it.
        /// </summary>
        private volatile int pSleepTime = 1000;
        private AutoResetEvent pWorkToDoEvent;
        private ManualResetEvent pExitThreadEvent;
        /// <summary>
        /// Order matters: Execute treats WaitAny returning 1 as the exit signal, so the exit event
        /// must stay at index 1.
        /// </summary>
        private WaitHandle[] pEventArray;
        private string pPortName;

        /// <summary>
        /// Registry of workers keyed by PortName, so callers on the same port share one thread.
        /// </summary>
        private static readonly List<MonitoringWorker> pInstances = new List<MonitoringWorker>();
        #region Constructors

        private MonitoringWorker()
        {
            pMonitoringChannelList = new List<sMonitoringChannel>();
            pWorkToDoEvent = new AutoResetEvent(false);
            pExitThreadEvent = new ManualResetEvent(false);
            pEventArray = new WaitHandle[2];
            pEventArray[0] = pWorkToDoEvent;
            pEventArray[1] = pExitThreadEvent;
        }

        ~MonitoringWorker()
        {
            try
            {
                Dispose();
            }
            catch
            {
            }

        }

        #endregion Constructors
        #region Public Properties

        public string PortName
        {
            get { return pPortName; }
        }

        #endregion Public Properties
        #region Public Methods

        /// <summary>
        /// Creates a worker the first time a port name is seen, then returns the worker registered
        /// for that name.
        /// </summary>
        public static  MonitoringWorker GetInstance(ProtocolBase protocol)
        {

            if (pInstances.Where(p => p.PortName == protocol.Port.Configuration.Name).Count() == 0)
            {
                pInstances.Add(new MonitoringWorker { pPortName = protocol.Port.Configuration.Name });
            }
            return pInstances.Where(p => p.PortName == protocol.Port.Configuration.Name).FirstOrDefault();
        }

        public void Add(string serialNumber, int channelNumber, IMonitoringController controller)
        {
            sMonitoringChannel tMonitoring;
            int tmpCount;
              
            // The count is taken before inserting, so the caller can tell whether this is the
            // first channel. A duplicate serial/channel pair is ignored and keeps its original
            // controller.
            lock (((ICollection)pMonitoringChannelList).SyncRoot)
            {
                tmpCount = pMonitoringChannelList.Count;
                if (pMonitoringChannelList.Where(a => (a.SerialNumber == serialNumber) && (a.ChannelNumber == channelNumber)).Count() == 0)
                {

                    tMonitoring = new sMonitoringChannel
                    {
                        SerialNumber = serialNumber,
                        ChannelNumber = channelNumber,
                        Controller = controller,
                    };
                    pMonitoringChannelList.Add(tMonitoring);
                }
            }
            // Start runs outside the lock, because it may Join a finishing thread that still needs
            // the lock.
            if (tmpCount == 0 || pPauseExecution)
                {
                    Start();
                }
        }

       public void Remove(string serialNumber, int channelNumber)
        {
            sMonitoringChannel tMonitoringChannel;

            lock (((ICollection)pMonitoringChannelList).SyncRoot)
            {
                if (pMonitoringChannelList.Count > 0)
                {
                    // An unknown pair yields null, and removing null from the list changes
                    // nothing.
                    tMonitoringChannel = (pMonitoringChannelList.Where(a => (a.SerialNumber == serialNumber) && (a.ChannelNumber == channelNumber))).FirstOrDefault();
                    pMonitoringChannelList.Remove(tMonitoringChannel);
                }
            }
            if (pMonitoringChannelList.Count == 0)
                {
                    Pause();
                }
        }
       
        public bool OnMonitoring(string serialNumber, int channelNumber)
        {
            lock (((ICollection)pMonitoringChannelList).SyncRoot)
            {
                // True only for a registered pair whose worker is neither paused nor finishing its
                // thread.
                if ((pMonitoringChannelList.Where(a => (a.SerialNumber == serialNumber) && (a.ChannelNumber == channelNumber)).Count() > 0) && (!pPauseExecution) && (!pStopingExecution))
                    return true;
                else
                    return false;
            }
        }

        public void Stop()
        {
            lock (((ICollection)pMonitoringChannelList).SyncRoot)
            {

                // With channels still registered, this does nothing. Otherwise the pause makes the
                // polling loop break, and the exit event ends both wait loops in Execute.
                if (pMonitoringChannelList.Count == 0)
                {
                    Pause();
                    pExitThreadEvent.Set();
                }
            }
        }

        #endregion Public Methods
        #region Private Methods
        public void Dispose()
        {
            Dispose(true);
        }
        
        /// <summary>
        /// If the previous thread was told to exit but is still finishing, wait for it so that a
        /// second worker is never started for the same port and a new one is started after it.
        /// </summary>
        private void Start()
        {
            if (pWorkerThread != null)
                if ((pWorkerThread.IsAlive) && (pStopingExecution || pExitThreadEvent.WaitOne(0, false)))
                    pWorkerThread.Join();

            if ((pWorkerThread == null) || (!pWorkerThread.IsAlive))
            {
                // Clearing the pause flag and resetting the exit event before starting keeps a new
                // thread from leaving at once.
                pWorkerThread = new Thread(Execute);
                pWorkerThread.Name = "Monitoring worker thread " + this.PortName;
                pWorkerThread.IsBackground = true;
                pPauseExecution = false;
                pExitThreadEvent.Reset();
                pWorkerThread.Start();
            }
            // These also run when the thread is already alive: they clear a pause and wake the
            // WaitAny in Execute with index 0.
            pPauseExecution = false;
            pWorkToDoEvent.Set();
        }

        private void Pause()
        {
            pPauseExecution = true;
        }

        private void SetSleepTime()
        {
            try
            {
                sMonitoringChannel tMonitoringChanel;
                int tMSec;

                lock (((ICollection)pMonitoringChannelList).SyncRoot)
                {
                    // Picks the channel with the highest RefreshRate, which sets the pace for all
                    // of them.
                    tMonitoringChanel = (from m in pMonitoringChannelList orderby m.Controller.RefreshRate descending select m).FirstOrDefault();


                }
                // With no channels, the previous interval is kept.
                if (tMonitoringChanel == null)
                    return;
                else
                {
                    if ((tMonitoringChanel.Controller == null) || (tMonitoringChanel.Controller.RefreshRate == 0))
                        tMSec = 1000;
                    else
                        tMSec = (int)((1000 / tMonitoringChanel.Controller.RefreshRate) - pMonitoringChannelList.Count * 5);
                }
                if (tMSec < 1)
                    tMSec = 1;
                pSleepTime = tMSec;
            }
            catch
            {

            }
        }

        private void Execute()
        {
            IMonitoringController tController;
            int tChannelNumber;

            pStopingExecution = false;


            // The outer loop exits only when the exit event is set. While paused, the thread
            // blocks in WaitAny until Start sets the work event or Stop sets the exit event.
            while ((!pExitThreadEvent.WaitOne(0, false)))
            {
                while ((WaitHandle.WaitAny(pEventArray)) != 1)
                {
                    while (!pPauseExecution)
                    {
                        // The lock is taken per channel rather than for the whole pass, so Add and
                        // Remove can run between reads. Count is re-read on every pass for that
                        // reason.
                        for (int j = 0; j < pMonitoringChannelList.Count(); j++)
                        {
                            if (pPauseExecution)
                                break;
                            lock (((ICollection)pMonitoringChannelList).SyncRoot)
                            {
                                if (j < pMonitoringChannelList.Count()) // se libera el lock por si se elimino el controlador 
                                {

                                    tController = pMonitoringChannelList[j].Controller;
                                    tChannelNumber = pMonitoringChannelList[j].ChannelNumber;
                                    if (tController.ReadCurrentValue(tChannelNumber))
                                        pMonitoringChannelList[j].ErrorCount = 0;
                                    else
                                    {
                                        pMonitoringChannelList[j].ErrorCount += 1;
                                        // Once three reads in a row fail, the controller's Stop is
                                        // called for that channel, and again on every later
                                        // failure until a read succeeds.
                                        if (pMonitoringChannelList[j].ErrorCount >= 3)
                                            tController.Stop(tChannelNumber);
                                    }
                                }
                            }
                            // Yields the processor between channels.
                            Thread.Sleep(0);
                        }
                        // The pause flag is checked after each step, so Pause takes effect without
                        // waiting out a full sleep.
                        if (pPauseExecution)
                            break;

                        SetSleepTime();
                        if (pPauseExecution)
                            break;

                        Thread.Sleep(pSleepTime);
                        if (pPauseExecution)
                            break;
                    }
                }

            }
            // Lets Start detect a thread that is ending and Join it before creating a new one.
            pStopingExecution = true;


        }

        private void Dispose(bool disposing)
        {
            if (!this.pDisposed)
            {
                if (disposing)
                {
                    // The list is cleared first so that Stop finds it empty and signals the thread
                    // to exit. The worker is then removed from the registry, so GetInstance
                    // creates a fresh worker for the port.
                    lock (((ICollection)pMonitoringChannelList).SyncRoot)
                    {
                        pMonitoringChannelList.Clear();
                    }
                    Stop();
                    pInstances.Remove(this);
                }
                this.pDisposed = true;
            }

        }
        #endregion Private Methods
    }
}
