/*
 * Builds a small login form in which a password box is paired with a soft-keyboard button, and the
 * OK button prints the keyboard's Password to standard output. The button is tied to the box
 * through KeyPasswordTextBox before Application.Run starts the message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Booster.Security;

namespace Example
{
    /// <summary>
    /// 宿主程序示例：一个密码框，旁边放一个软键盘按钮，确定按钮把密码写到标准输出。
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Form form = new Form();
            form.Text = "登录";
            form.ClientSize = new Size(320, 44);

            TextBox passwordTextBox = new TextBox();
            passwordTextBox.Location = new Point(12, 12);
            passwordTextBox.Width = 200;
            passwordTextBox.PasswordChar = '*';

            SoftKeyboardButton keyboardButton = new SoftKeyboardButton();
            keyboardButton.Location = new Point(218, 13);
            keyboardButton.KeyPasswordTextBox = passwordTextBox;

            Button okButton = new Button();
            okButton.Text = "确定";
            okButton.Location = new Point(244, 10);
            okButton.Width = 64;
            okButton.Click += delegate
            {
                Console.WriteLine(keyboardButton.Password);
            };

            form.Controls.Add(passwordTextBox);
            form.Controls.Add(keyboardButton);
            form.Controls.Add(okButton);
            form.AcceptButton = okButton;

            Application.Run(form);
        }
    }
}
