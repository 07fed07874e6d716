/*
 * A WinForms control lets the user choose when a job starts (now or at a date), how long each run
 * lasts (continuous or a fixed time), whether it repeats every period, and an optional auto-stop
 * date, then drives the job with four timers. Run copies the controls into pScheduler, locks the
 * inputs, and either starts the delay timer or begins the first run at once. The delay, repeat,
 * duration and full-stop tick handlers then raise StartJob and EndJob. Stop halts the timers,
 * unlocks the inputs and raises ScheduleDone. The event raisers and Stop post themselves to the
 * control's thread when called from another thread.
 */
using System;
using System.Windows.Forms;

namespace Lansavik.Controls.Scheduler
{
    public partial class ucScheduler : UserControl
    {
        /// <summary>
        /// Settings in force for the current run; the Scheduler property hands out this same
        /// instance, refreshed from the controls, rather than a new one.
        /// </summary>
        private cScheduler pScheduler;
        private bool pRunning;
        /// <summary>
        /// Date the next repeat is due; timerRepeat_Tick checks it so that periods longer than the
        /// largest timer Interval are reached over several ticks.
        /// </summary>
        private DateTime pRepeatDate;

        public ucScheduler()
        {
            this.InitializeComponent();
            this.pScheduler = new cScheduler();
        }

        #region StartJob

        /// <summary>
        /// Raised when a run begins; its arguments carry whether the run is continuous and its
        /// fixed duration.
        /// </summary>
        public event StartEventEventHandler StartJob;
        private delegate void OnStartJobCallback(StartEventArgs e);
        private void OnStartJob(StartEventArgs e)
        {
            if (StartJob != null)
            {
                // Any child control serves for the thread test, since all were created on the
                // control's thread; BeginInvoke queues the call and returns without waiting for
                // the handlers.
                if (this.rbtDelay.InvokeRequired)
                {
                    //it's on a diffrent thread so we need to invoke it back to this thread
                    OnStartJobCallback d = new OnStartJobCallback(OnStartJob);
                    this.BeginInvoke(d, new object[] { e });
                }
                else
                {
                    StartJob(this, e);
                }
            }
        }
        #endregion
        #region EndJob

        /// <summary>
        /// Raised when a run ends: at the end of a fixed duration while repeating, just before a
        /// repeat whose period equals the duration, or when the auto-stop date is reached.
        /// </summary>
        public event EventHandler EndJob;
        private delegate void OnEndJobCallback();
        private void OnEndJob()
        {
            if (EndJob != null)
            {
                if (this.rbtDelay.InvokeRequired)
                {
                    //it's on a diffrent thread so we need to invoke it back to this thread
                    OnEndJobCallback d = new OnEndJobCallback(OnEndJob);
                    this.BeginInvoke(d, new object[] { });
                }
                else
                {
                    EndJob(this, new EventArgs());
                }
            }
        }
        #endregion
        #region ScheduleDone
        /// <summary>
        /// Every job was run, schedule is finished
        /// </summary>
        public event EventHandler ScheduleDone;
        private delegate void OnScheduleDoneCallback();
        private void OnScheduleDone()
        {
            if (ScheduleDone != null)
            {
                if (this.rbtDelay.InvokeRequired)
                {
                    //it's on a diffrent thread so we need to invoke it back to this thread
                    OnScheduleDoneCallback d = new OnScheduleDoneCallback(OnScheduleDone);
                    this.BeginInvoke(d, new object[] { });
                }
                else
                {
                    ScheduleDone(this, new EventArgs());
                }
            }
        }
        #endregion
        #region refresh
        /// <summary>
        /// The getter first copies the current control values into the internal instance; the
        /// setter ignores null and copies the given values field by field, so the caller's object
        /// is not kept.
        /// </summary>
        public cScheduler Scheduler
        {
            get
            {
                this.RefreshScheduler();
                return this.pScheduler;
            }
            set
            {
                if (value == null) return;
                this.DisplayScheduler(value);
            }
        }
        private void RefreshScheduler()
        {
            this.pScheduler.Delay = this.rbtDelay.Checked;
            this.pScheduler.StartDate = (DateTime)this.dateTimePickerDelay.Value;
            this.pScheduler.Infinite = this.rbtnInfinite.Checked;
            this.pScheduler.FiniteDuration = this.timeSpanEditorTime.Value;
            this.pScheduler.Repeat = this.rbtnEvery.Checked;
            this.pScheduler.RepeatPeriod = this.timeSpanEditorEvery.Value;
            // EndDate becomes null when the end-date box is unchecked.
            this.pScheduler.EndDate = this.dateTimePickerEndDate.Value;
        }
        private void DisplayScheduler(cScheduler value)
        {
            this.pScheduler.Delay = value.Delay;
            this.pScheduler.StartDate = value.StartDate;
            this.pScheduler.Infinite = value.Infinite;
            this.pScheduler.FiniteDuration = value.FiniteDuration;
            this.pScheduler.Repeat = value.Repeat;
            this.pScheduler.RepeatPeriod = value.RepeatPeriod;
            this.pScheduler.EndDate = value.EndDate;

            // Setting these radio buttons fires their CheckedChanged handlers, which enable
            // editors and adjust limits just as a click would.
            this.rbtDelay.Checked = this.pScheduler.Delay;
            this.rbtnImmediatly.Checked = !this.pScheduler.Delay;
            this.dateTimePickerDelay.Value = this.pScheduler.StartDate;
            this.rbtnTime.Checked = !this.pScheduler.Infinite;
            this.rbtnInfinite.Checked = this.pScheduler.Infinite;
            this.timeSpanEditorTime.Value = this.pScheduler.FiniteDuration;
            // rbtnNone and rbtnEvery can have AutoCheck off, and then checking one does not clear
            // the other, so both are set explicitly.
            this.rbtnEvery.Checked = this.pScheduler.Repeat;
            this.rbtnNone.Checked = !this.pScheduler.Repeat;
            this.timeSpanEditorEvery.Value = this.pScheduler.RepeatPeriod;
            this.dateTimePickerEndDate.Value = this.pScheduler.EndDate;
        }
        #endregion

        #region run stop
        private delegate void StopCallback();

        private delegate void TimeHandler(DateTime date);
        // simple combination of delay start and repeat
        public void Run()
        {
            // Stopping all four timers first lets Run be called again without ticks left over from
            // an earlier schedule.
            this.timerFullStop.Stop();
            this.timerDelaiStart.Stop();
            this.timerRepeat.Stop();
            this.timerDuration.Stop();

            // A delay date already past becomes an immediate start; an end date less than a second
            // away is dropped, as is any end date for a single fixed-length run.
            if (this.rbtDelay.Checked && (DateTime)this.dateTimePickerDelay.Value < DateTime.Now)
                this.rbtnImmediatly.Checked = true;
            if (this.dateTimePickerEndDate.Value != null && this.dateTimePickerEndDate.Value < DateTime.Now.AddSeconds(1))
                this.dateTimePickerEndDate.Value = null;
            if (this.rbtnTime.Checked && this.rbtnNone.Checked)
                this.dateTimePickerEndDate.Value = null;
            this.RefreshScheduler();

            this.SetRunningMode(true);
            // Example: at 10:00 with a start at 12:00, WaitsUntil sets 7,200,000 ms and the delay
            // timer starts; otherwise the tick handler runs now with a null sender, which skips
            // its own waiting check.
            if (this.pScheduler.Delay && this.WaitsUntil(this.timerDelaiStart, this.pScheduler.StartDate))
            {
                this.timerDelaiStart.Start();
            }
            else
            {
                this.timerDelaiStart_Tick(null, null);
            }
            // The duration is at most 7 days, 604,800,000 ms, which fits in an int; a period can
            // reach 30 days, 2,592,000,000 ms, above int.MaxValue, so it is capped and the repeat
            // handler waits out the rest.
            if (!this.pScheduler.Infinite)
                this.timerDuration.Interval = (int)this.pScheduler.FiniteDuration.TotalMilliseconds;
            if (this.pScheduler.Repeat)
                this.timerRepeat.Interval = (int)Math.Min(this.pScheduler.RepeatPeriod.TotalMilliseconds, int.MaxValue);
            // The auto-stop timer starts only for an end date still in the future.
            if (this.pScheduler.EndDate != null && this.WaitsUntil(this.timerFullStop, this.pScheduler.EndDate.Value))
            {
                this.timerFullStop.Start();
            }
        }
        public void Stop()
        {
            // The timers and controls belong to the control's thread, so a call from elsewhere is
            // posted there.
            if (this.rbtDelay.InvokeRequired)
            {
                //it's on a diffrent thread so we need to invoke it back to this thread
                StopCallback d = new StopCallback(this.Stop);
                this.BeginInvoke(d);
            }
            else
            {
                this.timerFullStop.Stop();
                this.timerDelaiStart.Stop();
                this.timerRepeat.Stop();
                this.timerDuration.Stop();
                this.SetRunningMode(false);
                // ScheduleDone is raised on every stop, whether it comes from the caller, the end
                // date or the end of a single run.
                this.OnScheduleDone();
            }
        }
        public bool Running
        {
            get { return this.pRunning; }
        }
        private void SetRunningMode(bool running)
        {
            // With AutoCheck off, clicks no longer change the radio buttons; editors are enabled
            // only when idle and their radio is chosen, repeat stays locked for a continuous run,
            // and the end date stays locked for a fixed run with no repeat.
            this.rbtDelay.AutoCheck = this.rbtnImmediatly.AutoCheck = !running;
            this.dateTimePickerDelay.Enabled = (!running && this.rbtDelay.Checked);
            this.rbtnInfinite.AutoCheck = this.rbtnTime.AutoCheck = !running;
            this.timeSpanEditorTime.Enabled = (!running && this.rbtnTime.Checked);
            this.rbtnEvery.AutoCheck = this.rbtnNone.AutoCheck = !running && !this.rbtnInfinite.Checked;
            this.timeSpanEditorEvery.Enabled = (!running && this.rbtnEvery.Checked);
            this.dateTimePickerEndDate.Enabled = (!running && (!this.rbtnTime.Checked || !this.rbtnNone.Checked));
            this.pRunning = running;
        }
        /// <summary>
        /// Sets the timer's Interval to the time left until the date, at most the longest Interval
        /// (about 24.8 days), so a later date is reached in steps; false once the date has come.
        /// </summary>
        private bool WaitsUntil(Timer timer, DateTime date)
        {
            // Example: a date 40 days ahead gives int.MaxValue ms, about 24.8 days, and the next
            // tick calls this again for the remaining 15.2 days.
            double milliseconds = (date - DateTime.Now).TotalMilliseconds;
            // Less than 1 ms left, including a past date, counts as reached; a Timer Interval must
            // be at least 1.
            if (milliseconds < 1)
                return false;
            timer.Interval = (int)Math.Min(milliseconds, int.MaxValue);
            return true;
        }
        private void run_CheckedChanged(object sender, EventArgs e)
        {
            // Wired only to rbtnImmediatly; the pair toggles together, so one handler sees each
            // change. Example: at 10:15:40 the earliest delay becomes 10:16:00.
            this.dateTimePickerDelay.Enabled = !this.rbtnImmediatly.Checked;
            if (!this.rbtnImmediatly.Checked)
            {
                DateTime date = DateTime.Now.AddMinutes(1);
                this.dateTimePickerDelay.MinDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
            }
        }
        private void duration_CheckedChanged(object sender, EventArgs e)
        {
            this.timeSpanEditorTime.Enabled = !this.rbtnInfinite.Checked;
            this.rbtnNone.AutoCheck = !this.rbtnInfinite.Checked;
            this.rbtnEvery.AutoCheck = !this.rbtnInfinite.Checked;
            // Choosing continuous forces repeat back to none; both buttons are set since AutoCheck
            // may be off.
            if (this.rbtnInfinite.Checked && !this.rbtnNone.Checked)
            {
                this.rbtnEvery.Checked = false;
                this.rbtnNone.Checked = true;
            }
            // A fixed-length run with no repeat ends by itself, so the end date is cleared and
            // disabled.
            if (this.rbtnTime.Checked && this.rbtnNone.Checked)
            {
                this.dateTimePickerEndDate.Value = null;
                this.dateTimePickerEndDate.Enabled = false;
            }
            else
                this.dateTimePickerEndDate.Enabled = true;
        }
        private void repeat_CheckedChanged(object sender, EventArgs e)
        {
            this.timeSpanEditorEvery.Enabled = !this.rbtnNone.Checked;
            if (this.rbtnTime.Checked && this.rbtnNone.Checked)
            {
                this.dateTimePickerEndDate.Value = null;
                this.dateTimePickerEndDate.Enabled = false;
            }
            else
                this.dateTimePickerEndDate.Enabled = true;
        }
        private void timeSpanEditorTime_ValueChanged(object sender, EventArgs e)
        {
            // A period can't be shorter than one run: a 5-minute duration raises the period's
            // minimum to 5 minutes.
            this.timeSpanEditorEvery.MinDuration = this.timeSpanEditorTime.Value;
        }
        private void dateTimePickerEndDate_Enter(object sender, EventArgs e)
        {
            // On each focus the end date's minimum becomes the later of the delayed start and one
            // second from now.
            if (this.rbtDelay.Checked)
            {
                this.dateTimePickerEndDate.MinDate = (DateTime)this.dateTimePickerDelay.Value > DateTime.Now.AddSeconds(1) ?
                    (DateTime)this.dateTimePickerDelay.Value : DateTime.Now.AddSeconds(1);
            }
            else
            {
                this.dateTimePickerEndDate.MinDate = DateTime.Now.AddSeconds(1);
            }
        }
        private void dateTimePickerEndDate_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box on an empty picker fills in its minimum, so Value is no longer
            // null.
            if (this.dateTimePickerEndDate.Checked && this.dateTimePickerEndDate.Value == null)
                this.dateTimePickerEndDate.Value = this.dateTimePickerEndDate.MinDate;

        }
        private void timerFullStop_Tick(object sender, EventArgs e)
        {
            // An end date past the longest Interval waits again for the rest of the time.
            if (this.WaitsUntil(this.timerFullStop, this.pScheduler.EndDate.Value))
                return;
            // Reaching the end date ends the current run and then stops the whole schedule.
            this.OnEndJob();
            this.Stop();
        }
        private void timerDelaiStart_Tick(object sender, EventArgs e)
        {
            // A delayed start past the longest Interval waits again for the rest of the time.
            if (sender == this.timerDelaiStart && this.WaitsUntil(this.timerDelaiStart, this.pScheduler.StartDate))
                return;
            this.OnStartJob(new StartEventArgs(this.pScheduler.Infinite, this.pScheduler.FiniteDuration));
            if (this.pScheduler.Infinite == false)
            {
                // dont restart if repeat is there and end are at same time
                if (!(this.pScheduler.Repeat == true && this.pScheduler.RepeatPeriod == this.pScheduler.FiniteDuration))
                {
                    // Stop then Start restarts the duration count from now, even if the timer was
                    // still running.
                    this.timerDuration.Stop();
                    this.timerDuration.Start();
                }
            }
            if (this.pScheduler.Repeat == true)
            {
                // A period past the longest Interval waits in steps until this date.
                this.pRepeatDate = DateTime.Now + this.pScheduler.RepeatPeriod;
                this.timerRepeat.Stop();
                this.WaitsUntil(this.timerRepeat, this.pRepeatDate);
                this.timerRepeat.Start();
            }
            // Stopping the delay timer here makes it fire once; later starts come from
            // timerRepeat.
            this.timerDelaiStart.Stop();
        }
        private void timerRepeat_Tick(object sender, EventArgs e)
        {
            // A repeat period past the longest Interval waits again for the rest of the time.
            if (this.WaitsUntil(this.timerRepeat, this.pRepeatDate))
                return;
            // When period equals duration the duration timer was not restarted, so the previous
            // run's end is raised here. Example: both 10 minutes, each tick raises EndJob then
            // StartJob.
            if (this.pScheduler.Infinite == false)
            {
                if (this.pScheduler.RepeatPeriod == this.pScheduler.FiniteDuration)
                    this.OnEndJob();
            }
            // Passing timerRepeat as sender skips the delay wait in the start handler.
            this.timerDelaiStart_Tick(sender, e);
        }
        private void timerDuration_Tick(object sender, EventArgs e)
        {
            // Without repeat the end of the single run stops the schedule, raising ScheduleDone
            // but not EndJob.
            if (this.pScheduler.Repeat == false)
                this.Stop();
            else
            {
                // The run's timer waits for the next repeat, which starts it again.
                this.timerDuration.Stop();
                this.OnEndJob();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The designer container owns the four timers, so disposing it releases them.
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
