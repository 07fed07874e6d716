/*
 * Holds a schedule's settings as plain read/write properties, with no validation and no
 * cross-checks between them. The constructor sets the defaults: start today, run infinitely, no
 * delay, no repeat. It also sets a one-second duration and a one-second repeat period, which apply
 * only once those modes are switched on. Nothing here acts on the values.
 */
using System;

namespace Lansavik.Controls.Scheduler
{
    public class cScheduler
    {
        //variables
        private bool pDelay;
        private bool pInfinite;
        private bool pRepeat;
        private DateTime pStartDate;
        private TimeSpan pDuration;
        private TimeSpan pPeriod;
        /// <summary>
        /// Nullable so that a schedule with no end date can be represented; the constructor leaves
        /// it null.
        /// </summary>
        private DateTime? pEndDate;

        //constructors
        public cScheduler()
        {
            //set initial defaults
            FiniteDuration = new TimeSpan(0, 0, 1);
            RepeatPeriod = new TimeSpan(0, 0, 1);
            Delay = false;
            // DateTime.Today is midnight of the current local date, so the default start has a
            // zero time part.
            StartDate = DateTime.Today;
            Infinite = true;
            Repeat = false;
        }

        //properties
        public bool Delay
        {
            set
            {
                this.pDelay = value;
            }
            get
            {
                return this.pDelay;
            }
        }

        public DateTime StartDate
        {
            set
            {
                this.pStartDate = value;
            }
            get
            {
                return this.pStartDate;
            }
        }

        public bool Infinite
        {
            set
            {
                this.pInfinite = value;
            }
            get
            {
                return this.pInfinite;
            }
        }

        /// <summary>
        /// Backs onto pDuration, and the value is kept even while Infinite is true.
        /// </summary>
        public TimeSpan FiniteDuration
        {
            set
            {
                this.pDuration = value;
            }
            get
            {
                return this.pDuration;
            }
        }
        public bool Repeat
        {
            set
            {
                this.pRepeat = value;
            }
            get
            {
                return this.pRepeat;
            }
        }

        /// <summary>
        /// Stored as given, so a zero or negative period is accepted without complaint.
        /// </summary>
        public TimeSpan RepeatPeriod
        {
            set
            {
                this.pPeriod = value;
            }
            get
            {
                return this.pPeriod;
            }
        }

        public DateTime? EndDate
        {
            set
            {
                this.pEndDate = value;
            }
            get
            {
                return this.pEndDate;
            }
        }

    }
}
