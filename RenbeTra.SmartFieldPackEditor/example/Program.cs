/*
 * Builds and runs a demo window in code: each editor is placed at fixed bounds and given a
 * starting value, and their change events share one handler that rewrites the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RenbeTra.SmartFieldPackEditor.IpAddressPack;
using RenbeTra.SmartFieldPackEditor.LatitudeLongitude;

namespace RenbeTra.SmartFieldPackEditor.Example
{
	/// <summary>
	/// A form with an IpAddressEditor and a LatLongEditor; the line under them shows their values.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "Field pack editors";
			form.ClientSize = new Size(330, 100);

			IpAddressEditor address = new IpAddressEditor();
			address.Bounds = new Rectangle(12, 12, 120, 22);
			address.Text = "192.168.0.1";

			LatLongEditor position = new LatLongEditor();
			position.Bounds = new Rectangle(12, 42, 250, 22);
			position.ShowUpDown = true;
			position.LatitudeVisibility = true;
			position.LongitudeVisibility = true;
			position.Latitude = 45.5m;
			position.Longitude = -73.5625m;

			Label values = new Label();
			values.Bounds = new Rectangle(12, 72, 310, 20);

			// The handler ignores its sender and arguments, so it can serve all three events and
			// also be called directly.
			EventHandler show = delegate { values.Text = address.Text + "   " + position.Latitude + ", " + position.Longitude; };
			address.ValueChanged += show;
			position.LatitudeChanged += show;
			position.LongitudeChanged += show;
			// The starting values were set before the handler was attached, so their changes never
			// reached it; this call fills the label once.
			show(null, null);

			form.Controls.AddRange(new Control[] { address, position, values });
			// Blocks until the form closes.
			Application.Run(form);
		}
	}
}
