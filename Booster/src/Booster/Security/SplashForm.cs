/*
 * Borderless, always-on-top 218×62 window with no controls of its own, whose position is left to
 * the code that shows it.
 */
namespace Booster.Security
{
	internal class SplashForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		public SplashForm()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(218, 62);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Name = "SplashForm";
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			TopMost = true;
			ResumeLayout(false);
		}
	}
}
