/*
 * Drives the date and duration editors and the ucScheduler control on a live Windows Forms message
 * loop. Each test opens its own form through UI.Start, feeds keys and clicks to the controls'
 * protected handlers by reflection, and reads values back on the UI thread with UI.Get. The editor
 * tests check typing, stepping, clearing and range limits. The scheduler tests record StartJob,
 * EndJob and ScheduleDone with elapsed times and call private timer handlers directly instead of
 * waiting on real timers. They also check that settings round trip through the control. Every test
 * closes its form at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lansavik.Controls.Scheduler;
using RenbeTra.SmartFieldPackEditor;
using RenbeTra.SmartFieldPackEditor.DateTimePack;
using RenbeTra.SmartFieldPackEditor.Duration;
using Xunit;
using DateTimePicker = RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker;

namespace Lansavik.Tests
{
    public class SchedulerTests
    {
        // A form holding what create makes, on its own STA thread in the invariant culture
        // ("G" is MM/dd/yyyy HH:mm:ss there).
        private static Form Open(Func<Control[]> create)
        {
            // The GUID makes the title unique, so WaitFor finds this test's form even when other
            // forms are open.
            string title = "SchedulerTests " + Guid.NewGuid();
            UI.Start(() =>
            {
                // The culture is set before the controls are created, so the "G" format uses the
                // invariant pattern the asserts expect.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Form form = new Form { Text = title, Width = 720 };
                form.Controls.AddRange(create());
                // Application.Run blocks this thread and runs the form's message loop until the
                // form closes.
                Application.Run(form);
            });
            // The form lives on another thread, so callers must reach its controls through Invoke
            // or UI.Get.
            return UI.WaitFor<Form>(f => f.Text == title);
        }

        private static DateTimePicker Date()
        {
            // With CheckBoxMode NullValue, clearing the check box makes Value null. The MinDate of
            // 2011-01-01 is what ValuesOutsideBoundsAreRefused tests against.
            return new DateTimePicker { CheckBoxMode = FieldPackEditor.CheckBoxModes.NullValue, CustomFormat = "G", Format = DateTimePickerFormat.Custom, MinDate = new DateTime(2011, 1, 1), ShowCheckBox = true, ShowUpDown = true, Width = 170, Height = 20 };
        }

        private static TimeSpanEditor Duration()
        {
            // Top = 30 places the editor below the date picker. The 1-second and 7-day limits are
            // the bounds tested later.
            return new TimeSpanEditor { Top = 30, ChangeValueAtFieldBounds = true, CustomFormat = "d 'day' h:m:s", FixedWidth = false, MaxDuration = TimeSpan.FromDays(7), MinDuration = TimeSpan.FromSeconds(1), ShowUpDown = true, Width = 105, Height = 20 };
        }

        // Keys and clicks go through the editor's own handlers, as the message loop hands them over.
        private static void Call(Control editor, string handler, params EventArgs[] events)
        {
            // The MethodInfo comes from Control, but invoking it dispatches virtually, so the
            // editor's own override runs.
            MethodInfo method = typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
            // All events run inside one Invoke on the thread that created the editor, in the order
            // given.
            editor.Invoke(new Action(() => { foreach (EventArgs e in events) method.Invoke(editor, new object[] { e }); }));
        }

        private static void Type(Control editor, string keys)
        {
            // One KeyPressEventArgs is made per character, in typing order.
            Call(editor, "OnKeyPress", keys.Select(c => new KeyPressEventArgs(c)).ToArray());
        }

        private static void Press(Control editor, Keys key)
        {
            // Keys that have no character, such as arrows, go through OnKeyDown instead.
            Call(editor, "OnKeyDown", new KeyEventArgs(key));
        }

        [Fact]
        public void DatesAndDurationsTypedSteppedAndCleared()
        {
            Form form = Open(() => new Control[] { Date(), Duration() });
            DateTimePicker date = form.Controls.OfType<DateTimePicker>().Single();
            TimeSpanEditor duration = form.Controls.OfType<TimeSpanEditor>().Single();
            // The counters are changed only on the UI thread and are read after the calls that
            // change them.
            int checkedChanged = 0, valueChanged = 0;
            form.Invoke(new Action(() =>
            {
                date.CheckedChanged += delegate { checkedChanged++; };
                duration.ValueChanged += delegate { valueChanged++; };
                // The handlers are attached before this value is set, so the counts include any
                // events it raises.
                date.Value = new DateTime(2024, 2, 28, 23, 59, 30);
            }));
            Assert.Equal("02/28/2024 23:59:30", UI.Get(date, () => date.GetText()));

            // Month, day, year, hour and minute move on when full; Up steps the seconds.
            date.Invoke(new Action(date.SelectFirstEditableField));
            // The digits split as month 03, day 15, year 2025, hour 08 and minute 15. The seconds
            // keep their 30, and Up then makes them 31.
            Type(date, "031520250815");
            Press(date, Keys.Up);
            Assert.Equal(new DateTime(2025, 3, 15, 8, 15, 31), UI.Get(date, () => date.Value));

            // The check box clears the value; a value ticks it again.
            Call(date, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 10, 0));
            // The left click at (5, 10) lands on the check box, which clears the value.
            Assert.Null(UI.Get(date, () => date.Value));
            Assert.False(UI.Get(date, () => date.Checked));
            Assert.Equal("", UI.Get(date, () => date.GetText()));
            date.Invoke(new Action(() => date.Value = new DateTime(2030, 1, 1)));
            Assert.True(UI.Get(date, () => date.Checked));
            // By this point CheckedChanged has fired twice: once for the clear and once for the
            // tick.
            Assert.Equal(2, checkedChanged);

            // Days (one digit up to 7) move on; ':' ends hours and minutes; Up at 59 seconds carries.
            duration.Invoke(new Action(duration.SelectFirstEditableField));
            // "2" fills the one-digit day and moves on. "3" then ":" ends the hours, "4" then ":"
            // ends the minutes, and "59" fills the seconds. The result is 2 days 3:04:59.
            Type(duration, "23:4:59");
            Assert.Equal(new TimeSpan(2, 3, 4, 59), UI.Get(duration, () => duration.Value));
            Press(duration, Keys.Up);
            // Up at 59 seconds carries: the minutes go from 4 to 5 and the seconds to 0.
            Assert.Equal(new TimeSpan(2, 3, 5, 0), UI.Get(duration, () => duration.Value));
            // The custom format shows fields without leading zeros, hence "3:5:0".
            Assert.Equal("2 day 3:5:0", UI.Get(duration, () => duration.GetText()));
            Assert.Equal(6, valueChanged);
            UI.Close(form);
        }

        [Fact]
        public void ValuesOutsideBoundsAreRefused()
        {
            Form form = Open(() => new Control[] { Date(), Duration() });
            DateTimePicker date = form.Controls.OfType<DateTimePicker>().Single();
            TimeSpanEditor duration = form.Controls.OfType<TimeSpanEditor>().Single();

            // Before MinDate, a 13th month and the 30th of February are refused; a later MinDate lifts the value.
            form.Invoke(new Action(() =>
            {
                date.Value = new DateTime(2024, 1, 30);
                // 2010-12-31 is before MinDate 2011-01-01, so the picker keeps 2024-01-30.
                date.Value = new DateTime(2010, 12, 31);
                date.SelectFirstEditableField();
            }));
            // Month 13 is refused and the value stays unchanged.
            Type(date, "13");
            Assert.Equal(new DateTime(2024, 1, 30), UI.Get(date, () => date.Value));
            // Right then Left lands back on the month. Typing "02" then would give 02/30/2024, a
            // date that does not exist.
            Press(date, Keys.Right);
            Press(date, Keys.Left);
            Type(date, "02");
            Assert.Equal(new DateTime(2024, 1, 30), UI.Get(date, () => date.Value));
            // Raising MinDate above the value lifts the value to it. The assert expects 12:00:00
            // with no milliseconds, so the 500 ms are dropped.
            date.Invoke(new Action(() => date.MinDate = new DateTime(2024, 6, 1, 12, 0, 0, 500)));
            Assert.Equal(new DateTime(2024, 6, 1, 12, 0, 0), UI.Get(date, () => date.Value));

            // Past MaxDuration, 9 days, below MinDuration when stepped; a larger MinDuration lifts the value.
            form.Invoke(new Action(() =>
            {
                duration.Value = TimeSpan.FromSeconds(1);
                // 8 days is past the 7-day MaxDuration, so the editor keeps 1 second.
                duration.Value = TimeSpan.FromDays(8);
                duration.SelectFirstEditableField();
            }));
            // Typing 9 days and stepping down from 1 second are both refused, because they would
            // go past MaxDuration or below MinDuration.
            Type(duration, "9");
            Press(duration, Keys.Down);
            Assert.Equal(TimeSpan.FromSeconds(1), UI.Get(duration, () => duration.Value));
            duration.Invoke(new Action(() => duration.MinDuration = TimeSpan.FromMinutes(10)));
            // Raising MinDuration to 10 minutes lifts the 1-second value up to it.
            Assert.Equal(TimeSpan.FromMinutes(10), UI.Get(duration, () => duration.Value));
            UI.Close(form);
        }

        // A scheduler whose events are written down, with the time each came.
        private static ucScheduler Scheduler(out Form form, List<string> events, Stopwatch clock)
        {
            // The scheduler is the only control on its form.
            form = Open(() => new Control[] { new ucScheduler() });
            ucScheduler scheduler = form.Controls.OfType<ucScheduler>().Single();
            scheduler.Invoke(new Action(() =>
            {
                // StartJob records the Infinite and FiniteDuration from its event arguments. The
                // other two events record the clock's elapsed milliseconds.
                scheduler.StartJob += (sender, e) => events.Add("StartJob " + e.Infinite + " " + e.FiniteDuration);
                scheduler.EndJob += delegate { events.Add("EndJob " + clock.ElapsedMilliseconds); };
                scheduler.ScheduleDone += delegate { events.Add("ScheduleDone " + clock.ElapsedMilliseconds); };
            }));
            return scheduler;
        }

        private static void WaitFor(List<string> events, string name)
        {
            // Polls up to 100 times every 50 ms, about 5 seconds, and returns silently on timeout,
            // leaving the following asserts to fail.
            for (int i = 0; i < 100 && !events.Any(e => e.StartsWith(name)); i++) Thread.Sleep(50);
        }

        [Fact]
        public void ImmediateFiniteScheduleStartsEndsAndStopsByItself()
        {
            List<string> events = new List<string>();
            Stopwatch clock = new Stopwatch();
            Form form;
            ucScheduler scheduler = Scheduler(out form, events, clock);
            scheduler.Invoke(new Action(() =>
            {
                scheduler.Scheduler = new cScheduler { Infinite = false, FiniteDuration = TimeSpan.FromSeconds(1) };
                // The clock starts on the UI thread just before Run, so the recorded times count
                // from the start.
                clock.Start();
                scheduler.Run();
            }));
            // With no delay, StartJob has already been raised by the time the Invoke returns.
            Assert.Equal("StartJob False 00:00:01", events[0]);
            Assert.True(UI.Get(scheduler, () => scheduler.Running));

            WaitFor(events, "ScheduleDone");
            // The pause gives Running time to go false after ScheduleDone.
            Thread.Sleep(300);
            Assert.False(UI.Get(scheduler, () => scheduler.Running));
            Assert.Equal(new[] { "StartJob", "ScheduleDone" }, events.Select(e => e.Split(' ')[0]));
            // For a 1-second run, ScheduleDone must come 900–2000 ms after the start, and no
            // EndJob comes between.
            Assert.InRange(long.Parse(events[1].Split(' ')[1]), 900, 2000);
            UI.Close(form);
        }

        [Fact]
        public void StopEndsRunningSchedule()
        {
            List<string> events = new List<string>();
            Form form;
            ucScheduler scheduler = Scheduler(out form, events, new Stopwatch());
            // No cScheduler is set, so StartJob reports the defaults: infinite, with a 1-second
            // duration.
            scheduler.Invoke(new Action(scheduler.Run));
            Assert.Equal(new[] { "StartJob True 00:00:01" }, events);
            Assert.True(UI.Get(scheduler, () => scheduler.Running));

            scheduler.Invoke(new Action(scheduler.Stop));
            Assert.False(UI.Get(scheduler, () => scheduler.Running));
            // Stop raises ScheduleDone at once and no EndJob, giving exactly two events.
            Assert.Equal("ScheduleDone", events.Last().Split(' ')[0]);
            Assert.Equal(2, events.Count);
            UI.Close(form);
        }

        [Fact]
        public void LongWaitsAndRepeatsKeepTheirTimers()
        {
            List<string> events = new List<string>();
            Form form;
            ucScheduler scheduler = Scheduler(out form, events, new Stopwatch());
            // The four timers are private fields, read by reflection so their state can be
            // checked.
            System.Windows.Forms.Timer start = UI.Field<System.Windows.Forms.Timer>(scheduler, "timerDelaiStart");
            System.Windows.Forms.Timer end = UI.Field<System.Windows.Forms.Timer>(scheduler, "timerFullStop");
            System.Windows.Forms.Timer duration = UI.Field<System.Windows.Forms.Timer>(scheduler, "timerDuration");
            System.Windows.Forms.Timer repeat = UI.Field<System.Windows.Forms.Timer>(scheduler, "timerRepeat");

            // A start 30 days ahead and an end 40 days ahead wait past the longest Interval, and
            // the start's first tick waits again.
            scheduler.Invoke(new Action(() =>
            {
                // 30 days is 2,592,000,000 ms, more than int.MaxValue (2,147,483,647 ms, about
                // 24.8 days), so the start timer can only wait int.MaxValue. The same holds for
                // the 40-day end timer.
                scheduler.Scheduler = new cScheduler { Delay = true, StartDate = DateTime.Now.AddDays(30), Infinite = false, FiniteDuration = TimeSpan.FromHours(1), Repeat = true, RepeatPeriod = TimeSpan.FromDays(1), EndDate = DateTime.Now.AddDays(40) };
                scheduler.Run();
                // The start is still 30 days away when its tick is called by hand, so it waits
                // again instead of starting, and no event is raised.
                typeof(ucScheduler).GetMethod("timerDelaiStart_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scheduler, new object[] { start, EventArgs.Empty });
            }));
            Assert.Empty(events);
            Assert.Equal(new object[] { true, int.MaxValue, true, int.MaxValue }, UI.Get(scheduler, () => new object[] { start.Enabled, start.Interval, end.Enabled, end.Interval }));
            scheduler.Invoke(new Action(scheduler.Stop));

            // With a repeat longer than the run, the run's end stops its timer until the next repeat;
            // a 26-day repeat's first tick waits again.
            scheduler.Invoke(new Action(() =>
            {
                // 26 days is 2,246,400,000 ms, again more than int.MaxValue.
                scheduler.Scheduler = new cScheduler { Infinite = false, FiniteDuration = TimeSpan.FromHours(1), Repeat = true, RepeatPeriod = TimeSpan.FromDays(26) };
                scheduler.Run();
                // The duration tick ends the run. The repeat tick then finds the next repeat still
                // 26 days away and waits again.
                typeof(ucScheduler).GetMethod("timerDuration_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scheduler, new object[] { duration, EventArgs.Empty });
                typeof(ucScheduler).GetMethod("timerRepeat_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(scheduler, new object[] { repeat, EventArgs.Empty });
            }));
            // ScheduleDone comes from the Stop above, StartJob from Run and EndJob from the
            // duration tick. No second StartJob follows the repeat tick.
            Assert.Equal(new[] { "ScheduleDone", "StartJob", "EndJob" }, events.Select(e => e.Split(' ')[0]));
            // The duration timer is off until the next repeat, and the repeat timer stays on at
            // int.MaxValue.
            Assert.Equal(new object[] { false, true, int.MaxValue }, UI.Get(scheduler, () => new object[] { duration.Enabled, repeat.Enabled, repeat.Interval }));
            UI.Close(form);
        }

        [Fact]
        public void SchedulerSettingsRoundTrip()
        {
            Form form;
            ucScheduler scheduler = Scheduler(out form, new List<string>(), new Stopwatch());
            // Dates from tomorrow keep the start and end in the future whenever the test runs.
            DateTime tomorrow = DateTime.Today.AddDays(1);
            cScheduler set = new cScheduler
            {
                Delay = true,
                StartDate = tomorrow.AddHours(10.5),
                Infinite = false,
                FiniteDuration = new TimeSpan(2, 30, 0),
                Repeat = true,
                RepeatPeriod = new TimeSpan(1, 0, 0, 0),
                EndDate = tomorrow.AddDays(3).AddHours(12),
            };
            // The setting is written and read back in one call on the UI thread.
            cScheduler read = UI.Get(scheduler, () => { scheduler.Scheduler = set; return scheduler.Scheduler; });
            // The settings are compared field by field, so the test does not rely on how
            // cScheduler defines equality.
            Assert.Equal(new object[] { set.Delay, set.StartDate, set.Infinite, set.FiniteDuration, set.Repeat, set.RepeatPeriod, set.EndDate },
                new object[] { read.Delay, read.StartDate, read.Infinite, read.FiniteDuration, read.Repeat, read.RepeatPeriod, read.EndDate });
            // One choice of each group shows what was set.
            Assert.Equal(new[] { "delay", "time", "every" }, UI.Get(scheduler, () => scheduler.Controls.Cast<Control>()
                .SelectMany(g => g.Controls.OfType<RadioButton>()).Where(r => r.Checked).Select(r => r.Text).ToArray()));
            UI.Close(form);
        }
    }
}
