/*
 * Checks that clicking a SoftKeyboardButton opens the keyboard form right below its password box
 * in the default style, and that Close removes it. It also checks that a style and key colour set
 * on the button afterwards carry into the next keyboard it opens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Booster.Security;
using Xunit;

namespace Booster.Tests
{
    public class SoftKeyboardButtonTests
    {
        [Fact]
        public void ClickOpensKeyboardUnderTheBoxInTheStyleAndColoursSet()
        {
            Ui.Run(() =>
            {
                TextBox box = Ui.ShowHostWithBox();
                SoftKeyboardButton button = new SoftKeyboardButton();
                button.Location = new Point(box.Right + 2, box.Top);
                button.KeyPasswordTextBox = box;
                box.Parent.Controls.Add(button);

                // The private click handler is called through reflection in place of a real mouse
                // click on the button's image.
                Ui.Call(button, "pnlImage_Click", button, EventArgs.Empty);

                SoftKeyboardForm keyboard = Ui.Keyboard();
                Assert.NotNull(keyboard);
                // Left and Bottom are relative to the host form, so the box's bottom-left corner
                // is converted to screen coordinates through its parent.
                Assert.Equal(box.Parent.PointToScreen(new Point(box.Left, box.Bottom)), keyboard.Location);
                Assert.Equal(Color.FromArgb(160, 160, 255), keyboard.BackColor);
                Assert.Equal(Color.FromArgb(255, 255, 255), Ui.Key(keyboard, "a").BackColor);

                Ui.Click(keyboard, "Close");
                Assert.Null(Ui.Keyboard());

                button.KeyboardColorStyle = SoftKeyboardColorStyles.Red;
                button.KeyColor = Color.Orange;
                Ui.Call(button, "pnlImage_Click", button, EventArgs.Empty);

                keyboard = Ui.Keyboard();
                // Red sets the form's back colour and the prompt colour, but KeyColor set on the
                // button overrides the key back colour that the style would give.
                Assert.Equal(Color.FromArgb(183, 90, 134), keyboard.BackColor);
                Assert.Equal(Color.Orange, Ui.Key(keyboard, "a").BackColor);
                Assert.Equal(Color.FromArgb(255, 240, 0), Ui.Control<Label>(keyboard, "lblPrompt").ForeColor);
                // The button keeps its 18 by 18 size no matter which style is set.
                Assert.Equal(new Size(18, 18), button.Size);
            });
        }
    }
}
