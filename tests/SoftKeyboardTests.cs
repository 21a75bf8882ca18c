using System.Drawing;
using System.Windows.Forms;
using Booster.Security;
using Xunit;

namespace Booster.Tests
{
    public class SoftKeyboardTests
    {
        [Fact]
        public void ShowWithAStyleOpensAtTheFixedLocationInThatStyle()
        {
            Ui.Run(() =>
            {
                TextBox box = Ui.ShowHostWithBox();
                SoftKeyboard softKeyboard = new SoftKeyboard(box);
                // With auto-locate off, KeyboardLocation is expected to be used unchanged as the
                // form's location.
                softKeyboard.KeyboardAutoLocate = false;
                softKeyboard.KeyboardLocation = new Point(200, 150);

                softKeyboard.Show(SoftKeyboardColorStyles.Gold);

                SoftKeyboardForm keyboard = Ui.Keyboard();
                Assert.Equal(new Point(200, 150), keyboard.Location);
                // The Gold style gives the form and the keys the same back colour and gives the
                // prompt a dark fore colour.
                Assert.Equal(Color.FromArgb(242, 186, 77), keyboard.BackColor);
                Assert.Equal(Color.FromArgb(242, 186, 77), Ui.Key(keyboard, "z").BackColor);
                Assert.Equal(Color.FromArgb(0, 64, 64), Ui.Control<Label>(keyboard, "lblPrompt").ForeColor);
            });
        }

        [Fact]
        public void StyleOutsideTheEnumFallsBackToDefault()
        {
            SoftKeyboard softKeyboard = new SoftKeyboard();
            // Black is applied first, so the checks show that an out-of-range value replaces it
            // with the default values instead of keeping Black's.
            softKeyboard.SetColorStyle(SoftKeyboardColorStyles.Black);
            softKeyboard.SetColorStyle((SoftKeyboardColorStyles)99);

            Assert.Equal(Color.FromArgb(160, 160, 255), softKeyboard.KeyboardBackColor);
            Assert.Equal(Color.FromArgb(255, 255, 255), softKeyboard.KeyBackColor);
            Assert.Equal(Color.FromArgb(192, 255, 192), softKeyboard.KeyMouseDownColor);
            Assert.True(softKeyboard.KeyIsShowBorder);
        }

        [Fact]
        public void ClickedKeysTypeRealCharactersAndOneDecoyEach()
        {
            Ui.Run(() =>
            {
                TextBox box = Ui.ShowHostWithBox();
                SoftKeyboard softKeyboard = new SoftKeyboard(box);
                softKeyboard.Show();
                SoftKeyboardForm keyboard = Ui.Keyboard();

                // Shift stays on until it is clicked again. Letters come out upper case when
                // exactly one of Shift and Caps Lock is on, while digits follow Shift alone.
                // Tracing the clicks: "a1", then Shift gives "A!", then Caps with Shift gives "a",
                // and Caps alone gives "A1".
                Ui.Click(keyboard, "a");
                Ui.Click(keyboard, "1");
                Ui.Click(keyboard, "Shift");
                Ui.Click(keyboard, "a");
                Ui.Click(keyboard, "1");
                Ui.Click(keyboard, "Caps Lock");
                Ui.Click(keyboard, "a");
                Ui.Click(keyboard, "Shift");
                Ui.Click(keyboard, "a");
                Ui.Click(keyboard, "1");

                Assert.Equal("a1A!aA1", softKeyboard.Password);
                // The box gets one character for each typed one, each between '!' and '}'; which
                // characters they are is not checked.
                Assert.Equal(7, box.Text.Length);
                Assert.All(box.Text, c => Assert.InRange(c, '!', '}'));

                // Backspace removes the last character from both the password and the box.
                Ui.Click(keyboard, "←");
                Assert.Equal("a1A!aA", softKeyboard.Password);
                Assert.Equal(6, box.Text.Length);

                Ui.Click(keyboard, "Close");
                Assert.Null(Ui.Keyboard());

                // Clear empties the box and resets Password to null, not to an empty string.
                softKeyboard.Clear();
                Assert.Equal("", box.Text);
                Assert.Null(softKeyboard.Password);
            });
        }

        [Fact]
        public void TypingInTheBoxIsFollowedAndReadingCutsTheLongerSide()
        {
            Ui.Run(() =>
            {
                TextBox box = Ui.ShowHostWithBox();
                SoftKeyboard softKeyboard = new SoftKeyboard(box);

                foreach (char keyChar in "abc")
                {
                    // Ui.Type sends each character as a window message, so the keyboard follows
                    // real typing in the box. Backspace removes 'c', and '\x01' changes neither
                    // side.
                    Ui.Type(box, keyChar);
                }
                Ui.Type(box, '\b');
                Ui.Type(box, '\x01');
                Assert.Equal("ab", softKeyboard.Password);
                Assert.Equal("ab", box.Text);

                // Enter and Tab return before the selection check, so they leave both sides alone.
                box.SelectAll();
                Ui.Type(box, '\r');
                Ui.Type(box, '\t');
                Assert.Equal("ab", softKeyboard.Password);

                // The selection made before Enter and Tab is still there, so 'x' replaces all of
                // it on both sides.
                Ui.Type(box, 'x');
                Ui.Type(box, 'y');
                Assert.Equal("xy", softKeyboard.Password);
                Assert.Equal("xy", box.Text);

                // A control key such as copy keeps the selection and both sides.
                box.SelectAll();
                Ui.Type(box, '\x03');
                Assert.Equal("xy", softKeyboard.Password);
                Assert.Equal("xy", box.Text);

                // Text set directly is followed too. Shortening to "x" shortens Password, while
                // "x#$" adds characters that Password never got, and after Password is read, the
                // box is cut back to match it.
                box.Text = "x";
                Assert.Equal("x", softKeyboard.Password);
                box.Text = "x#$";
                Assert.Equal("x", softKeyboard.Password);
                Assert.Equal("x", box.Text);
            });
        }

        [Fact]
        public void FirstKeyboardWithoutLicenseNumberShowsTheTrialNoticeOnceThenWorks()
        {
            Ui.Run(() =>
            {
                // LicenseNumber is static and starts as null. Ui.Notices collects every answered
                // message box in the process, so the single title means the notice appeared once
                // for the whole run, not once for each keyboard.
                Assert.Null(SoftKeyboard.LicenseNumber);
                for (int i = 0; i < 2; i++)
                {
                    TextBox box = Ui.ShowHostWithBox();
                    SoftKeyboard softKeyboard = new SoftKeyboard(box);
                    softKeyboard.Show();
                    Ui.Click(Ui.Keyboard(), "k");
                    Assert.Equal("k", softKeyboard.Password);
                    Ui.Click(Ui.Keyboard(), "Close");
                }
                Assert.Equal(new[] { "“Zeta-防盗软键盘”试用体念" }, Ui.Notices.ToArray());
            });
        }

        [Fact]
        public void LicenseNumberIgnoresNullEmptyAndShortValues()
        {
            // Null, empty and one-character-too-short values must all be ignored, leaving whatever
            // value was already set.
            string before = SoftKeyboard.LicenseNumber;
            SoftKeyboard.LicenseNumber = null;
            SoftKeyboard.LicenseNumber = "";
            SoftKeyboard.LicenseNumber = new string('x', SoftKeyboard.MinLicenseLength - 1);
            Assert.Equal(before, SoftKeyboard.LicenseNumber);
        }
    }
}
