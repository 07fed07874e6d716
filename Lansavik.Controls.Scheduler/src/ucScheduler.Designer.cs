namespace Lansavik.Controls.Scheduler
{
    partial class ucScheduler
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dateTimePickerDelay = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.timeSpanEditorTime = new RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor();
            this.gbRepeat = new System.Windows.Forms.GroupBox();
            this.rbtnNone = new System.Windows.Forms.RadioButton();
            this.rbtnEvery = new System.Windows.Forms.RadioButton();
            this.timeSpanEditorEvery = new RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor();
            this.gbDuration = new System.Windows.Forms.GroupBox();
            this.rbtnInfinite = new System.Windows.Forms.RadioButton();
            this.rbtnTime = new System.Windows.Forms.RadioButton();
            this.gbStart = new System.Windows.Forms.GroupBox();
            this.rbtnImmediatly = new System.Windows.Forms.RadioButton();
            this.rbtDelay = new System.Windows.Forms.RadioButton();
            this.dateTimePickerEndDate = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
            this.gbEnd = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.timerFullStop = new System.Windows.Forms.Timer(this.components);
            this.timerDelaiStart = new System.Windows.Forms.Timer(this.components);
            this.timerRepeat = new System.Windows.Forms.Timer(this.components);
            this.timerDuration = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dateTimePickerDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditorTime)).BeginInit();
            this.gbRepeat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditorEvery)).BeginInit();
            this.gbDuration.SuspendLayout();
            this.gbStart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimePickerEndDate)).BeginInit();
            this.gbEnd.SuspendLayout();
            this.SuspendLayout();
            // 
            // dateTimePickerDelay
            // 
            this.dateTimePickerDelay.CustomFormat = "G";
            this.dateTimePickerDelay.Enabled = false;
            this.dateTimePickerDelay.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerDelay.Location = new System.Drawing.Point(6, 40);
            this.dateTimePickerDelay.MinDate = new System.DateTime(2011, 1, 1, 0, 0, 0, 0);
            this.dateTimePickerDelay.Name = "dateTimePickerDelay";
            this.dateTimePickerDelay.ShowUpDown = true;
            this.dateTimePickerDelay.Size = new System.Drawing.Size(143, 20);
            this.dateTimePickerDelay.TabIndex = 2;
            // 
            // timeSpanEditorTime
            // 
            this.timeSpanEditorTime.ChangeValueAtFieldBounds = true;
            this.timeSpanEditorTime.CustomFormat = "d 'day' h:m:s";
            this.timeSpanEditorTime.Enabled = false;
            this.timeSpanEditorTime.FixedWidth = false;
            this.timeSpanEditorTime.Format = RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor.TimeSpanEditorFormat.Custom;
            this.timeSpanEditorTime.JumpToNextFieldOnEdition = true;
            this.timeSpanEditorTime.Location = new System.Drawing.Point(56, 40);
            this.timeSpanEditorTime.MaxDuration = System.TimeSpan.Parse("7.00:00:00");
            this.timeSpanEditorTime.MinDuration = System.TimeSpan.Parse("00:00:01");
            this.timeSpanEditorTime.Name = "timeSpanEditorTime";
            this.timeSpanEditorTime.ShowUpDown = true;
            this.timeSpanEditorTime.Size = new System.Drawing.Size(105, 20);
            this.timeSpanEditorTime.TabIndex = 2;
            this.timeSpanEditorTime.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.Fields;
            this.timeSpanEditorTime.Value = System.TimeSpan.Parse("00:00:01");
            this.timeSpanEditorTime.ValueChanged += new System.EventHandler(this.timeSpanEditorTime_ValueChanged);
            // 
            // gbRepeat
            // 
            this.gbRepeat.Controls.Add(this.rbtnNone);
            this.gbRepeat.Controls.Add(this.rbtnEvery);
            this.gbRepeat.Controls.Add(this.timeSpanEditorEvery);
            this.gbRepeat.Location = new System.Drawing.Point(332, 3);
            this.gbRepeat.Name = "gbRepeat";
            this.gbRepeat.Size = new System.Drawing.Size(168, 70);
            this.gbRepeat.TabIndex = 2;
            this.gbRepeat.TabStop = false;
            this.gbRepeat.Text = "Repeat";
            // 
            // rbtnNone
            // 
            this.rbtnNone.AutoCheck = false;
            this.rbtnNone.AutoSize = true;
            this.rbtnNone.Checked = true;
            this.rbtnNone.Location = new System.Drawing.Point(6, 20);
            this.rbtnNone.Name = "rbtnNone";
            this.rbtnNone.Size = new System.Drawing.Size(49, 17);
            this.rbtnNone.TabIndex = 0;
            this.rbtnNone.TabStop = true;
            this.rbtnNone.Text = "none";
            this.rbtnNone.UseVisualStyleBackColor = true;
            this.rbtnNone.CheckedChanged += new System.EventHandler(this.repeat_CheckedChanged);
            // 
            // rbtnEvery
            // 
            this.rbtnEvery.AutoCheck = false;
            this.rbtnEvery.AutoSize = true;
            this.rbtnEvery.Location = new System.Drawing.Point(6, 43);
            this.rbtnEvery.Name = "rbtnEvery";
            this.rbtnEvery.Size = new System.Drawing.Size(51, 17);
            this.rbtnEvery.TabIndex = 1;
            this.rbtnEvery.Text = "every";
            this.rbtnEvery.UseVisualStyleBackColor = true;
            // 
            // timeSpanEditorEvery
            // 
            this.timeSpanEditorEvery.ChangeValueAtFieldBounds = true;
            this.timeSpanEditorEvery.CustomFormat = "d 'day' h:m:s";
            this.timeSpanEditorEvery.Enabled = false;
            this.timeSpanEditorEvery.FixedWidth = false;
            this.timeSpanEditorEvery.Format = RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor.TimeSpanEditorFormat.Custom;
            this.timeSpanEditorEvery.JumpToNextFieldOnEdition = true;
            this.timeSpanEditorEvery.Location = new System.Drawing.Point(57, 40);
            this.timeSpanEditorEvery.MaxDuration = System.TimeSpan.Parse("30.00:00:00");
            this.timeSpanEditorEvery.MinDuration = System.TimeSpan.Parse("00:00:01");
            this.timeSpanEditorEvery.Name = "timeSpanEditorEvery";
            this.timeSpanEditorEvery.ShowUpDown = true;
            this.timeSpanEditorEvery.Size = new System.Drawing.Size(105, 20);
            this.timeSpanEditorEvery.TabIndex = 2;
            this.timeSpanEditorEvery.TabKeyNavigationMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.TabKeyNavigationModes.Fields;
            this.timeSpanEditorEvery.Value = System.TimeSpan.Parse("00:00:01");
            // 
            // gbDuration
            // 
            this.gbDuration.Controls.Add(this.rbtnInfinite);
            this.gbDuration.Controls.Add(this.rbtnTime);
            this.gbDuration.Controls.Add(this.timeSpanEditorTime);
            this.gbDuration.Location = new System.Drawing.Point(160, 3);
            this.gbDuration.Name = "gbDuration";
            this.gbDuration.Size = new System.Drawing.Size(168, 70);
            this.gbDuration.TabIndex = 1;
            this.gbDuration.TabStop = false;
            this.gbDuration.Text = "Duration";
            // 
            // rbtnInfinite
            // 
            this.rbtnInfinite.AutoSize = true;
            this.rbtnInfinite.Checked = true;
            this.rbtnInfinite.Location = new System.Drawing.Point(6, 20);
            this.rbtnInfinite.Name = "rbtnInfinite";
            this.rbtnInfinite.Size = new System.Drawing.Size(77, 17);
            this.rbtnInfinite.TabIndex = 0;
            this.rbtnInfinite.TabStop = true;
            this.rbtnInfinite.Text = "continuous";
            this.rbtnInfinite.UseVisualStyleBackColor = true;
            this.rbtnInfinite.CheckedChanged += new System.EventHandler(this.duration_CheckedChanged);
            // 
            // rbtnTime
            // 
            this.rbtnTime.AutoSize = true;
            this.rbtnTime.Location = new System.Drawing.Point(6, 43);
            this.rbtnTime.Name = "rbtnTime";
            this.rbtnTime.Size = new System.Drawing.Size(44, 17);
            this.rbtnTime.TabIndex = 1;
            this.rbtnTime.Text = "time";
            this.rbtnTime.UseVisualStyleBackColor = true;
            // 
            // gbStart
            // 
            this.gbStart.Controls.Add(this.rbtnImmediatly);
            this.gbStart.Controls.Add(this.rbtDelay);
            this.gbStart.Controls.Add(this.dateTimePickerDelay);
            this.gbStart.Location = new System.Drawing.Point(1, 3);
            this.gbStart.Name = "gbStart";
            this.gbStart.Size = new System.Drawing.Size(155, 70);
            this.gbStart.TabIndex = 0;
            this.gbStart.TabStop = false;
            this.gbStart.Text = "Run";
            // 
            // rbtnImmediatly
            // 
            this.rbtnImmediatly.AutoSize = true;
            this.rbtnImmediatly.Checked = true;
            this.rbtnImmediatly.Location = new System.Drawing.Point(6, 19);
            this.rbtnImmediatly.Name = "rbtnImmediatly";
            this.rbtnImmediatly.Size = new System.Drawing.Size(73, 17);
            this.rbtnImmediatly.TabIndex = 0;
            this.rbtnImmediatly.TabStop = true;
            this.rbtnImmediatly.Text = "immediatly";
            this.rbtnImmediatly.UseVisualStyleBackColor = true;
            this.rbtnImmediatly.CheckedChanged += new System.EventHandler(this.run_CheckedChanged);
            // 
            // rbtDelay
            // 
            this.rbtDelay.AutoSize = true;
            this.rbtDelay.Location = new System.Drawing.Point(85, 19);
            this.rbtDelay.Name = "rbtDelay";
            this.rbtDelay.Size = new System.Drawing.Size(50, 17);
            this.rbtDelay.TabIndex = 1;
            this.rbtDelay.Text = "delay";
            this.rbtDelay.UseVisualStyleBackColor = true;
            // 
            // dateTimePickerEndDate
            // 
            this.dateTimePickerEndDate.CheckBoxMode = RenbeTra.SmartFieldPackEditor.FieldPackEditor.CheckBoxModes.NullValue;
            this.dateTimePickerEndDate.Checked = false;
            this.dateTimePickerEndDate.CustomFormat = "G";
            this.dateTimePickerEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEndDate.Location = new System.Drawing.Point(6, 40);
            this.dateTimePickerEndDate.MinDate = new System.DateTime(2011, 1, 1, 0, 0, 0, 0);
            this.dateTimePickerEndDate.Name = "dateTimePickerEndDate";
            this.dateTimePickerEndDate.ShowCheckBox = true;
            this.dateTimePickerEndDate.ShowUpDown = true;
            this.dateTimePickerEndDate.Size = new System.Drawing.Size(165, 20);
            this.dateTimePickerEndDate.TabIndex = 1;
            this.dateTimePickerEndDate.Value = null;
            this.dateTimePickerEndDate.CheckedChanged += new System.EventHandler(this.dateTimePickerEndDate_CheckedChanged);
            this.dateTimePickerEndDate.Enter += new System.EventHandler(this.dateTimePickerEndDate_Enter);
            // 
            // gbEnd
            // 
            this.gbEnd.Controls.Add(this.label1);
            this.gbEnd.Controls.Add(this.dateTimePickerEndDate);
            this.gbEnd.Location = new System.Drawing.Point(504, 3);
            this.gbEnd.Name = "gbEnd";
            this.gbEnd.Size = new System.Drawing.Size(177, 70);
            this.gbEnd.TabIndex = 3;
            this.gbEnd.TabStop = false;
            this.gbEnd.Text = "End";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Auto stop date";
            // 
            // timerFullStop
            // 
            this.timerFullStop.Tick += new System.EventHandler(this.timerFullStop_Tick);
            // 
            // timerDelaiStart
            // 
            this.timerDelaiStart.Tick += new System.EventHandler(this.timerDelaiStart_Tick);
            // 
            // timerRepeat
            // 
            this.timerRepeat.Tick += new System.EventHandler(this.timerRepeat_Tick);
            // 
            // timerDuration
            // 
            this.timerDuration.Tick += new System.EventHandler(this.timerDuration_Tick);
            // 
            // ucScheduler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbEnd);
            this.Controls.Add(this.gbStart);
            this.Controls.Add(this.gbDuration);
            this.Controls.Add(this.gbRepeat);
            this.Name = "ucScheduler";
            this.Size = new System.Drawing.Size(685, 75);
            ((System.ComponentModel.ISupportInitialize)(this.dateTimePickerDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditorTime)).EndInit();
            this.gbRepeat.ResumeLayout(false);
            this.gbRepeat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeSpanEditorEvery)).EndInit();
            this.gbDuration.ResumeLayout(false);
            this.gbDuration.PerformLayout();
            this.gbStart.ResumeLayout(false);
            this.gbStart.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dateTimePickerEndDate)).EndInit();
            this.gbEnd.ResumeLayout(false);
            this.gbEnd.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker dateTimePickerDelay;
        private RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor timeSpanEditorTime;
        private System.Windows.Forms.GroupBox gbRepeat;
        private System.Windows.Forms.GroupBox gbDuration;
        private System.Windows.Forms.GroupBox gbStart;
        private RenbeTra.SmartFieldPackEditor.Duration.TimeSpanEditor timeSpanEditorEvery;
        private System.Windows.Forms.RadioButton rbtnNone;
        private System.Windows.Forms.RadioButton rbtnEvery;
        private System.Windows.Forms.RadioButton rbtnInfinite;
        private System.Windows.Forms.RadioButton rbtnTime;
        private System.Windows.Forms.RadioButton rbtnImmediatly;
        private System.Windows.Forms.RadioButton rbtDelay;
        private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker dateTimePickerEndDate;
        private System.Windows.Forms.GroupBox gbEnd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timerFullStop;
        private System.Windows.Forms.Timer timerDelaiStart;
        private System.Windows.Forms.Timer timerRepeat;
        private System.Windows.Forms.Timer timerDuration;
    }
}
