using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RenbeTra.SmartFieldPackEditor;
using RenbeTra.SmartFieldPackEditor.IpAddressPack;
using RenbeTra.SmartFieldPackEditor.LatitudeLongitude;
using Xunit;

namespace Lansavik.Tests
{
    public class FieldPackEditorTests
    {
        // A form with an address editor and a latitude/longitude editor (up/down buttons, Tab
        // between fields), run on its own STA thread.
        private static Form Open()
        {
            UI.Start(() =>
            {
                Form form = new Form { Text = "FieldPackEditorTests" };
                form.Controls.Add(new IpAddressEditor { Width = 120, Height = 22 });
                form.Controls.Add(new LatLongEditor { Top = 30, Width = 250, Height = 22, ShowUpDown = true, LatitudeVisibility = true, LongitudeVisibility = true, TabKeyNavigationMode = FieldPackEditor.TabKeyNavigationModes.Fields });
                Application.Run(form);
            });
            return UI.WaitFor<Form>(f => f.Text == "FieldPackEditorTests");
        }

        // Keys go through the editor's own handlers, as the message loop hands them over.
        private static void Type(Control editor, string keys)
        {
            MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
            editor.Invoke(new Action(() => { foreach (char c in keys) onKeyPress.Invoke(editor, new object[] { new KeyPressEventArgs(c) }); }));
        }

        private static void Press(Control editor, params Keys[] keys)
        {
            MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            editor.Invoke(new Action(() => { foreach (Keys key in keys) onKeyDown.Invoke(editor, new object[] { new KeyEventArgs(key) }); }));
        }

        [Fact]
        public void EditorsTakeAddressAndPositionSetAndTyped()
        {
            Form form = Open();
            IpAddressEditor address = form.Controls.OfType<IpAddressEditor>().Single();
            LatLongEditor position = form.Controls.OfType<LatLongEditor>().Single();
            string seen = null;
            form.Invoke(new Action(() =>
            {
                address.ValueChanged += delegate { seen = address.Text; };
                address.Text = "10.0.0.1";
                position.Latitude = 45.5m;
                position.Longitude = -73.5625m;
            }));
            Assert.Equal(0x0A000001u, UI.Get(address, () => address.GetAddress()));
            Assert.Equal("45°30'00\"N   73°33'45\"W", UI.Get(position, () => position.Text));

            // A segment moves on at its third digit or at the '.'; Up steps the current one.
            address.Invoke(new Action(address.SelectFirstEditableField));
            Type(address, "192.168.1.20");
            Press(address, Keys.Up);
            Assert.Equal(0xC0A80115u, UI.Get(address, () => address.GetAddress()));
            Assert.Equal("192.168.1.21", seen);

            // Full fields and the hemisphere letter move on; Tab does in Fields mode; the up button steps.
            position.Invoke(new Action(position.SelectFirstEditableField));
            Type(position, "123015s73");
            Press(position, Keys.Tab);
            Type(position, "3345w");
            Press(position, Keys.Left);
            position.Invoke(new Action(() => typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(position, new object[] { new MouseEventArgs(MouseButtons.Left, 1, position.Width - 5, 3, 0) })));
            Assert.Equal("12°30'15\"S   73°33'46\"W", UI.Get(position, () => position.Text));
            Assert.Equal(-12.504167m, Math.Round((decimal)UI.Get(position, () => position.Latitude), 6));
            Assert.Equal(-73.562778m, Math.Round((decimal)UI.Get(position, () => position.Longitude), 6));
            UI.Close(form);
        }

        [Fact]
        public void ValueOutsideFieldRangeIsRefused()
        {
            Form form = Open();
            IpAddressEditor address = form.Controls.OfType<IpAddressEditor>().Single();
            LatLongEditor position = form.Controls.OfType<LatLongEditor>().Single();

            // Typed: 300 stops at 30 (first segment narrowed to 1-223), 256 at 25; Up stays at 255.
            form.Invoke(new Action(() =>
            {
                address.Text = "10.0.0.255";
                address.SetFieldRange(0, 1, 223);
                address.SelectFirstEditableField();
            }));
            Type(address, "300.256");
            Press(address, Keys.Right, Keys.Right, Keys.Up);
            Assert.Equal("30.25.0.255", UI.Get(address, () => address.Text));

            // Set: an address that does not parse leaves the value, and the editor still takes the next.
            address.Invoke(new Action(() => address.Value = "300.1.1.1"));
            Assert.Equal("30.25.0.255", UI.Get(address, () => address.Text));
            address.Invoke(new Action(() => address.SetAddress(1, 2, 3, 4)));
            Assert.Equal("1.2.3.4", UI.Get(address, () => address.Text));

            // Latitude: 95 degrees is past the field, 90 degrees 30 minutes past the pole; 100 is refused when set.
            form.Invoke(new Action(() =>
            {
                position.Latitude = 89.5m;
                position.SelectFirstEditableField();
            }));
            Type(position, "95");
            Type(position, "0");
            position.Invoke(new Action(() => position.Latitude = 100m));
            Assert.Equal(9.5m, UI.Get(position, () => position.Latitude));
            UI.Close(form);
        }
    }
}
