namespace ExampleUSBTL50
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.SteadyColorBtn = new System.Windows.Forms.Button();
            this.SetSegmentOffBtn = new System.Windows.Forms.Button();
            this.SegmentNumberTb = new System.Windows.Forms.TextBox();
            this.SegmentNumberLbl = new System.Windows.Forms.Label();
            this.ColorNumberCombo = new System.Windows.Forms.ComboBox();
            this.ColorNumberLbl = new System.Windows.Forms.Label();
            this.AdvancedSettingsBtn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.PortNumberLbl = new System.Windows.Forms.Label();
            this.PortNumberTb = new System.Windows.Forms.TextBox();
            this.ConnectBtn = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // SteadyColorBtn
            // 
            this.SteadyColorBtn.Location = new System.Drawing.Point(211, 97);
            this.SteadyColorBtn.Margin = new System.Windows.Forms.Padding(4);
            this.SteadyColorBtn.Name = "SteadyColorBtn";
            this.SteadyColorBtn.Size = new System.Drawing.Size(188, 28);
            this.SteadyColorBtn.TabIndex = 1;
            this.SteadyColorBtn.Text = "Set Segment Steady Color";
            this.SteadyColorBtn.UseVisualStyleBackColor = true;
            this.SteadyColorBtn.Click += new System.EventHandler(this.SteadyColorBtn_Click);
            // 
            // SetSegmentOffBtn
            // 
            this.SetSegmentOffBtn.Location = new System.Drawing.Point(5, 97);
            this.SetSegmentOffBtn.Margin = new System.Windows.Forms.Padding(4);
            this.SetSegmentOffBtn.Name = "SetSegmentOffBtn";
            this.SetSegmentOffBtn.Size = new System.Drawing.Size(188, 28);
            this.SetSegmentOffBtn.TabIndex = 2;
            this.SetSegmentOffBtn.Text = "Set Segment Off";
            this.SetSegmentOffBtn.UseVisualStyleBackColor = true;
            this.SetSegmentOffBtn.Click += new System.EventHandler(this.SetSegmentOffBtn_Click);
            // 
            // SegmentNumberTb
            // 
            this.SegmentNumberTb.Location = new System.Drawing.Point(21, 49);
            this.SegmentNumberTb.Margin = new System.Windows.Forms.Padding(4);
            this.SegmentNumberTb.Name = "SegmentNumberTb";
            this.SegmentNumberTb.Size = new System.Drawing.Size(132, 22);
            this.SegmentNumberTb.TabIndex = 3;
            // 
            // SegmentNumberLbl
            // 
            this.SegmentNumberLbl.AutoSize = true;
            this.SegmentNumberLbl.Location = new System.Drawing.Point(17, 29);
            this.SegmentNumberLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SegmentNumberLbl.Name = "SegmentNumberLbl";
            this.SegmentNumberLbl.Size = new System.Drawing.Size(118, 17);
            this.SegmentNumberLbl.TabIndex = 4;
            this.SegmentNumberLbl.Text = "Segment Number";
            // 
            // ColorNumberCombo
            // 
            this.ColorNumberCombo.FormattingEnabled = true;
            this.ColorNumberCombo.Location = new System.Drawing.Point(228, 48);
            this.ColorNumberCombo.Margin = new System.Windows.Forms.Padding(4);
            this.ColorNumberCombo.Name = "ColorNumberCombo";
            this.ColorNumberCombo.Size = new System.Drawing.Size(132, 24);
            this.ColorNumberCombo.TabIndex = 5;
            // 
            // ColorNumberLbl
            // 
            this.ColorNumberLbl.AutoSize = true;
            this.ColorNumberLbl.Location = new System.Drawing.Point(228, 28);
            this.ColorNumberLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ColorNumberLbl.Name = "ColorNumberLbl";
            this.ColorNumberLbl.Size = new System.Drawing.Size(41, 17);
            this.ColorNumberLbl.TabIndex = 6;
            this.ColorNumberLbl.Text = "Color";
            // 
            // AdvancedSettingsBtn
            // 
            this.AdvancedSettingsBtn.Location = new System.Drawing.Point(5, 38);
            this.AdvancedSettingsBtn.Margin = new System.Windows.Forms.Padding(4);
            this.AdvancedSettingsBtn.Name = "AdvancedSettingsBtn";
            this.AdvancedSettingsBtn.Size = new System.Drawing.Size(188, 28);
            this.AdvancedSettingsBtn.TabIndex = 10;
            this.AdvancedSettingsBtn.Text = "Show Advanced Settings";
            this.AdvancedSettingsBtn.UseVisualStyleBackColor = true;
            this.AdvancedSettingsBtn.Click += new System.EventHandler(this.AdvancedSettingsBtn_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CloseBtn);
            this.groupBox1.Controls.Add(this.PortNumberLbl);
            this.groupBox1.Controls.Add(this.PortNumberTb);
            this.groupBox1.Controls.Add(this.ConnectBtn);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(405, 100);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection to device";
            // 
            // CloseBtn
            // 
            this.CloseBtn.Location = new System.Drawing.Point(108, 44);
            this.CloseBtn.Margin = new System.Windows.Forms.Padding(4);
            this.CloseBtn.Name = "CloseBtn";
            this.CloseBtn.Size = new System.Drawing.Size(92, 28);
            this.CloseBtn.TabIndex = 13;
            this.CloseBtn.Text = "Disconnect";
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // PortNumberLbl
            // 
            this.PortNumberLbl.AutoSize = true;
            this.PortNumberLbl.Location = new System.Drawing.Point(237, 29);
            this.PortNumberLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PortNumberLbl.Name = "PortNumberLbl";
            this.PortNumberLbl.Size = new System.Drawing.Size(69, 17);
            this.PortNumberLbl.TabIndex = 12;
            this.PortNumberLbl.Text = "COM Port";
            // 
            // PortNumberTb
            // 
            this.PortNumberTb.Location = new System.Drawing.Point(240, 48);
            this.PortNumberTb.Margin = new System.Windows.Forms.Padding(4);
            this.PortNumberTb.Name = "PortNumberTb";
            this.PortNumberTb.ReadOnly = true;
            this.PortNumberTb.Size = new System.Drawing.Size(132, 22);
            this.PortNumberTb.TabIndex = 11;
            this.PortNumberTb.DoubleClick += new System.EventHandler(this.PortNumberTb_DoubleClick);
            // 
            // ConnectBtn
            // 
            this.ConnectBtn.Location = new System.Drawing.Point(5, 44);
            this.ConnectBtn.Margin = new System.Windows.Forms.Padding(4);
            this.ConnectBtn.Name = "ConnectBtn";
            this.ConnectBtn.Size = new System.Drawing.Size(88, 28);
            this.ConnectBtn.TabIndex = 10;
            this.ConnectBtn.Text = "Connect";
            this.ConnectBtn.UseVisualStyleBackColor = true;
            this.ConnectBtn.Click += new System.EventHandler(this.ConnectBtn_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.SegmentNumberLbl);
            this.groupBox2.Controls.Add(this.SteadyColorBtn);
            this.groupBox2.Controls.Add(this.SetSegmentOffBtn);
            this.groupBox2.Controls.Add(this.ColorNumberLbl);
            this.groupBox2.Controls.Add(this.SegmentNumberTb);
            this.groupBox2.Controls.Add(this.ColorNumberCombo);
            this.groupBox2.Location = new System.Drawing.Point(12, 118);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(405, 173);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Basic Indication";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.AdvancedSettingsBtn);
            this.groupBox3.Location = new System.Drawing.Point(12, 311);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 100);
            this.groupBox3.TabIndex = 13;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Advanced Indication";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(220, 305);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(253, 90);
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 420);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TL50 Pro with USB Sample Application";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Button SteadyColorBtn;
        private System.Windows.Forms.Button SetSegmentOffBtn;
        private System.Windows.Forms.TextBox SegmentNumberTb;
        private System.Windows.Forms.Label SegmentNumberLbl;
        private System.Windows.Forms.ComboBox ColorNumberCombo;
        private System.Windows.Forms.Label ColorNumberLbl;
        private System.Windows.Forms.Button AdvancedSettingsBtn;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.Label PortNumberLbl;
        private System.Windows.Forms.TextBox PortNumberTb;
        private System.Windows.Forms.Button ConnectBtn;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
