/*
 * A fixed-size dialog shows a read-only license text built around the author name.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Install
{
	public class LAForm : Form
	{
		public LAForm(string AuthorName)
		{
			this.InitializeComponent();
			this.LicenseText.Text = AuthorName + " Plugin Pack License Agreement\r\n\r\nThe plugins, shapes and palettes of this pack are free to use.\r\n\r\nThey are provided as is, without warranty of any kind. " + AuthorName + " is not liable for any damage that comes from their use.\r\n\r\nYou may not sell or redistribute them, in whole or in part.";
		}

		/// <summary>
		/// OKButton sets DialogResult.OK and is the AcceptButton, so Enter or a click closes the
		/// dialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.LicenseText = new TextBox();
			this.OKButton = new Button();
			base.SuspendLayout();
			this.LicenseText.Location = new Point(12, 12);
			this.LicenseText.Multiline = true;
			this.LicenseText.Name = "LicenseText";
			this.LicenseText.ReadOnly = true;
			this.LicenseText.ScrollBars = ScrollBars.Vertical;
			this.LicenseText.Size = new Size(360, 200);
			this.LicenseText.TabIndex = 1;
			this.OKButton.DialogResult = DialogResult.OK;
			this.OKButton.Location = new Point(297, 222);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new Size(75, 23);
			this.OKButton.TabIndex = 0;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			base.AcceptButton = this.OKButton;
			base.ClientSize = new Size(384, 257);
			base.Controls.Add(this.OKButton);
			base.Controls.Add(this.LicenseText);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			base.Name = "LAForm";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "License Agreement";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private TextBox LicenseText;

		private Button OKButton;
	}
}
