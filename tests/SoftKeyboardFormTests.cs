/*
 * Exercises the keyboard form through its private handlers. It covers hidden-label mode with
 * reveal on hover, the reshuffle of key labels on each click, and where shuffled keys may land. It
 * also covers the character window for the hovered row, dragging by the prompt label, and closing
 * when the form loses activation. Each test opens the keyboard through a SoftKeyboard bound to a
 * fresh host box and finds the form in Application.OpenForms, so only one keyboard may be open at
 * a time.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Booster.Security;
using Xunit;

namespace Booster.Tests
{
    public class SoftKeyboardFormTests
    {
        /// <summary>
        /// A press at (10, 5) followed by a move to (30, 12) is an offset of (20, 7), which is how
        /// far the drag test expects the form to move.
        /// </summary>
        private static readonly MouseEventArgs LeftAt10x5 = new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0);
        private static readonly MouseEventArgs LeftAt30x12 = new MouseEventArgs(MouseButtons.Left, 0, 30, 12, 0);

        private static SoftKeyboardForm ShowKeyboard(out SoftKeyboard softKeyboard)
        {
            softKeyboard = new SoftKeyboard(Ui.ShowHostWithBox());
            softKeyboard.Show();
            return Ui.Keyboard();
        }

        private static string[] Labels(SoftKeyboardForm keyboard)
        {
            return Ui.Keys(keyboard).Select(Ui.Label).ToArray();
        }

        [Fact]
        public void HideModeHidesLabelsUntilThePromptIsHoveredAndReshufflesOnEveryClick()
        {
            Ui.Run(() =>
            {
                SoftKeyboard softKeyboard;
                SoftKeyboardForm keyboard = ShowKeyboard(out softKeyboard);
                Label prompt = Ui.Control<Label>(keyboard, "lblPrompt");

                // A null sender is enough here, because the handler is only expected to switch to
                // hidden mode: the Hide radio button is checked and hideKeyText is set.
                Ui.Call(keyboard, "lblHide_Click", null, EventArgs.Empty);
                Assert.True(Ui.Control<RadioButton>(keyboard, "radioHide").Checked);
                Assert.True(Ui.Field<bool>(keyboard, "hideKeyText"));

                // Hovering the prompt clears hideKeyText, and leaving it sets the flag again while
                // hidden mode stays on.
                Ui.Call(keyboard, "lblPrompt_MouseEnter", prompt, EventArgs.Empty);
                Assert.False(Ui.Field<bool>(keyboard, "hideKeyText"));
                Ui.Call(keyboard, "lblPrompt_MouseLeave", prompt, EventArgs.Empty);
                Assert.True(Ui.Field<bool>(keyboard, "hideKeyText"));

                // Every click must reorder the labels, including clicks on a digit, a symbol and
                // the backspace key.
                foreach (string label in new[] { "q", "7", "/", "←", "w" })
                {
                    string[] before = Labels(keyboard);
                    Ui.Click(keyboard, label);
                    Assert.NotEqual(before, Labels(keyboard));
                }
                // q, 7 and / type "q7/", then ← removes the "/", and w gives "q7w".
                Assert.Equal("q7w", softKeyboard.Password);
            });
        }

        [Fact]
        public void KeysStayInsideTheFormApartAndInTheirRowsWhenShuffled()
        {
            Ui.Run(() =>
            {
                SoftKeyboard softKeyboard;
                SoftKeyboardForm keyboard = ShowKeyboard(out softKeyboard);
                Ui.Call(keyboard, "lblHide_Click", null, EventArgs.Empty);
                // Twenty reshuffles give the layout checks below many arrangements to test, not
                // just the first one.
                for (int i = 0; i < 20; i++)
                {
                    Ui.Click(keyboard, "m");
                }

                Panel[] keys = Ui.Keys(keyboard);
                // Key panels are told apart from other panels by a non-null Tag, and there are 51
                // of them.
                Assert.Equal(51, keys.Length);
                foreach (Panel key in keys)
                {
                    Assert.True(keyboard.ClientRectangle.Contains(key.Bounds), Ui.Label(key) + " " + key.Bounds);
                    Assert.DoesNotContain(keys, other => other != key && other.Bounds.IntersectsWith(key.Bounds));
                }
                string[] labels = Labels(keyboard);
                // The first four panels keep their labels. The next 11 hold the digit row with the
                // backtick, and the next 10 hold the symbol keys, each in any order. Labels are
                // therefore only shuffled within a row, and the symbol keys keep one shared Top.
                Assert.Equal(new[] { "Shift", "Caps Lock", "←", "Close" }, labels.Take(4));
                Assert.Equal("`1234567890".Select(c => c.ToString()).OrderBy(s => s), labels.Skip(4).Take(11).OrderBy(s => s));
                Assert.Equal("-=[]\\;',./".Select(c => c.ToString()).OrderBy(s => s), labels.Skip(15).Take(10).OrderBy(s => s));
                Assert.All(keys.Skip(15).Take(10), key => Assert.Equal(keys[15].Top, key.Top));
            });
        }

        [Fact]
        public void CharacterWindowShowsTheHoveredRowAndReopensOnEveryClick()
        {
            Ui.Run(() =>
            {
                SoftKeyboard softKeyboard;
                SoftKeyboardForm keyboard = ShowKeyboard(out softKeyboard);

                // Opening the character window must place it entirely within the working area of
                // the screen that holds the keyboard.
                Ui.Call(keyboard, "lblOtherForm_Click", null, EventArgs.Empty);
                SplashForm window = Ui.CharWindow();
                Assert.NotNull(window);
                Assert.True(Screen.FromControl(keyboard).WorkingArea.Contains(window.Bounds), window.Bounds.ToString());

                // Hovering "5" sets currentChar and splits the row around it, so charsBefore, then
                // "5", then charsAfter must spell the digit row in its current order.
                Ui.Call(keyboard, "Key_MouseEnter", Ui.Key(keyboard, "5"), EventArgs.Empty);
                Assert.Equal("5", Ui.Field<string>(keyboard, "currentChar"));
                Assert.Equal(string.Concat(Labels(keyboard).Skip(4).Take(11)),
                    Ui.Field<string>(keyboard, "charsBefore") + "5" + Ui.Field<string>(keyboard, "charsAfter"));

                string[] before = Labels(keyboard);
                // A click types "5", reshuffles the keys and replaces the open character window
                // with a new instance.
                Ui.Click(keyboard, "5");
                Assert.Equal("5", softKeyboard.Password);
                Assert.NotEqual(before, Labels(keyboard));
                Assert.NotNull(Ui.CharWindow());
                Assert.NotSame(window, Ui.CharWindow());

                // Returning to normal mode closes the character window but leaves the keyboard
                // open.
                Ui.Call(keyboard, "lblNormal_Click", null, EventArgs.Empty);
                Assert.Null(Ui.CharWindow());
                Assert.NotNull(Ui.Keyboard());
            });
        }

        [Fact]
        public void PromptDragMovesAMoveableKeyboardAndDeactivationClosesIt()
        {
            Ui.Run(() =>
            {
                SoftKeyboard softKeyboard;
                SoftKeyboardForm keyboard = ShowKeyboard(out softKeyboard);
                Label prompt = Ui.Control<Label>(keyboard, "lblPrompt");
                Point start = keyboard.Location;

                Ui.Call(keyboard, "lblPrompt_MouseDown", prompt, LeftAt10x5);
                Ui.Call(keyboard, "lblPrompt_MouseMove", prompt, LeftAt30x12);
                Assert.Equal(new Point(start.X + 20, start.Y + 7), keyboard.Location);

                // With Moveable false, the same drag must not move the form, so it stays where the
                // first drag left it.
                softKeyboard.Moveable = false;
                Ui.Call(keyboard, "lblPrompt_MouseDown", prompt, LeftAt10x5);
                Ui.Call(keyboard, "lblPrompt_MouseMove", prompt, LeftAt30x12);
                Assert.Equal(new Point(start.X + 20, start.Y + 7), keyboard.Location);

                // The character window is opened again so the check can show that deactivation
                // closes it as well as the keyboard.
                Ui.Call(keyboard, "lblOtherForm_Click", null, EventArgs.Empty);
                Ui.Call(keyboard, "SoftKeyboardForm_Deactivate", keyboard, EventArgs.Empty);
                Assert.Null(Ui.Keyboard());
                Assert.Null(Ui.CharWindow());
            });
        }
    }
}
