using System;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.Socket;

namespace IXRIRIO.GrafPro.HwForms
{
partial class FormAHand
{
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAHand));
			this.btnOK = new System.Windows.Forms.Button();
			this.lbName = new System.Windows.Forms.Label();
			this.lbModul = new System.Windows.Forms.Label();
			this.lbStation = new System.Windows.Forms.Label();
			this.lblWert = new System.Windows.Forms.Label();
			this.lbDim = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.lblZWH = new System.Windows.Forms.Label();
			this.lblVal = new System.Windows.Forms.Label();
			this.lblAuto = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.radioButton0 = new System.Windows.Forms.RadioButton();
			this.lbDim1 = new System.Windows.Forms.Label();
			this.lbDim2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(25, 217);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(22, 10);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(202, 13);
			this.lbName.TabIndex = 8;
			this.lbName.Text = "Name";
			// 
			// lbModul
			// 
			this.lbModul.Location = new System.Drawing.Point(160, 35);
			this.lbModul.Name = "lbModul";
			this.lbModul.Size = new System.Drawing.Size(160, 13);
			this.lbModul.TabIndex = 7;
			this.lbModul.Text = "Modul";
			// 
			// lbStation
			// 
			this.lbStation.Location = new System.Drawing.Point(22, 35);
			this.lbStation.Name = "lbStation";
			this.lbStation.Size = new System.Drawing.Size(125, 13);
			this.lbStation.TabIndex = 6;
			this.lbStation.Text = "Station";
			// 
			// lblWert
			// 
			this.lblWert.AutoSize = true;
			this.lblWert.Location = new System.Drawing.Point(22, 60);
			this.lblWert.Name = "lblWert";
			this.lblWert.Size = new System.Drawing.Size(42, 13);
			this.lblWert.TabIndex = 18;
			this.lblWert.Text = "Monitor";
			// 
			// lbDim
			// 
			this.lbDim.AutoSize = true;
			this.lbDim.Location = new System.Drawing.Point(270, 60);
			this.lbDim.Name = "lbDim";
			this.lbDim.Size = new System.Drawing.Size(25, 13);
			this.lbDim.TabIndex = 13;
			this.lbDim.Text = "Dim";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(240, 217);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(80, 20);
			this.textBox1.TabIndex = 4;
			this.textBox1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBox1_PreviewKeyDown);
			this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Location = new System.Drawing.Point(25, 130);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(51, 17);
			this.radioButton2.TabIndex = 2;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "Hand";
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(25, 166);
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(305, 42);
			this.trackBar1.TabIndex = 3;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			this.trackBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackBar1_KeyUp);
			this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
			// 
			// lblZWH
			// 
			this.lblZWH.AutoSize = true;
			this.lblZWH.Location = new System.Drawing.Point(160, 130);
			this.lblZWH.Name = "lblZWH";
			this.lblZWH.Size = new System.Drawing.Size(48, 13);
			this.lblZWH.TabIndex = 14;
			this.lblZWH.Text = "ZwHand";
			// 
			// lblVal
			// 
			this.lblVal.AutoSize = true;
			this.lblVal.Location = new System.Drawing.Point(160, 60);
			this.lblVal.Name = "lblVal";
			this.lblVal.Size = new System.Drawing.Size(42, 13);
			this.lblVal.TabIndex = 15;
			this.lblVal.Text = "Monitor";
			// 
			// lblAuto
			// 
			this.lblAuto.AutoSize = true;
			this.lblAuto.Location = new System.Drawing.Point(160, 105);
			this.lblAuto.Name = "lblAuto";
			this.lblAuto.Size = new System.Drawing.Size(49, 13);
			this.lblAuto.TabIndex = 16;
			this.lblAuto.Text = "Autowert";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 250;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// radioButton0
			// 
			this.radioButton0.AutoSize = true;
			this.radioButton0.Checked = true;
			this.radioButton0.Location = new System.Drawing.Point(25, 105);
			this.radioButton0.Name = "radioButton0";
			this.radioButton0.Size = new System.Drawing.Size(47, 17);
			this.radioButton0.TabIndex = 1;
			this.radioButton0.TabStop = true;
			this.radioButton0.Text = "Auto";
			this.radioButton0.UseVisualStyleBackColor = true;
			this.radioButton0.CheckedChanged += new System.EventHandler(this.radioButton0_CheckedChanged);
			// 
			// lbDim1
			// 
			this.lbDim1.AutoSize = true;
			this.lbDim1.Location = new System.Drawing.Point(270, 105);
			this.lbDim1.Name = "lbDim1";
			this.lbDim1.Size = new System.Drawing.Size(25, 13);
			this.lbDim1.TabIndex = 24;
			this.lbDim1.Text = "Dim";
			// 
			// lbDim2
			// 
			this.lbDim2.AutoSize = true;
			this.lbDim2.Location = new System.Drawing.Point(270, 130);
			this.lbDim2.Name = "lbDim2";
			this.lbDim2.Size = new System.Drawing.Size(25, 13);
			this.lbDim2.TabIndex = 25;
			this.lbDim2.Text = "Dim";
			// 
			// FormAHand
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(355, 264);
			this.Controls.Add(this.lbDim2);
			this.Controls.Add(this.lbDim1);
			this.Controls.Add(this.radioButton0);
			this.Controls.Add(this.lblWert);
			this.Controls.Add(this.lblAuto);
			this.Controls.Add(this.lblVal);
			this.Controls.Add(this.lblZWH);
			this.Controls.Add(this.lbDim);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.radioButton2);
			this.Controls.Add(this.trackBar1);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.lbModul);
			this.Controls.Add(this.lbStation);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormAHand";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FormAHand";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAHand_FormClosing);
			this.Load += new System.EventHandler(this.FormAHand_Load);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

    }

		#endregion

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Label lbModul;
		private System.Windows.Forms.Label lbStation;
		private System.Windows.Forms.Label lbDim;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Label lblZWH;
		private System.Windows.Forms.Label lblVal;
		private System.Windows.Forms.Label lblAuto;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label lblWert;
		private System.Windows.Forms.RadioButton radioButton0;
		private System.Windows.Forms.Label lbDim1;
		private System.Windows.Forms.Label lbDim2;
	}
}
