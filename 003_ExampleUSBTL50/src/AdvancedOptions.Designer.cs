namespace ExampleUSBTL50
{
    partial class AdvancedOptions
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
            this.SegmentNumberTb = new System.Windows.Forms.TextBox();
            this.SegmentNumberLbl = new System.Windows.Forms.Label();
            this.AnimationCn = new System.Windows.Forms.ComboBox();
            this.AnimationTypeLbl = new System.Windows.Forms.Label();
            this.Color1Cb = new System.Windows.Forms.ComboBox();
            this.Color1Lbl = new System.Windows.Forms.Label();
            this.Color1IntensityLbl = new System.Windows.Forms.Label();
            this.Color1IntensityCb = new System.Windows.Forms.ComboBox();
            this.Color2IntensityLbl = new System.Windows.Forms.Label();
            this.Color2IntensityCb = new System.Windows.Forms.ComboBox();
            this.Color2Lbl = new System.Windows.Forms.Label();
            this.Color2Cb = new System.Windows.Forms.ComboBox();
            this.SpeedCb = new System.Windows.Forms.ComboBox();
            this.PatternCb = new System.Windows.Forms.ComboBox();
            this.DirectionCb = new System.Windows.Forms.ComboBox();
            this.SpeedLbl = new System.Windows.Forms.Label();
            this.PatternLbl = new System.Windows.Forms.Label();
            this.DirectionLbl = new System.Windows.Forms.Label();
            this.WriteBtn = new System.Windows.Forms.Button();
            this.AudibleLbl = new System.Windows.Forms.Label();
            this.AudibleCb = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // SegmentNumberTb
            // 
            this.SegmentNumberTb.Location = new System.Drawing.Point(10, 39);
            this.SegmentNumberTb.Margin = new System.Windows.Forms.Padding(4);
            this.SegmentNumberTb.Name = "SegmentNumberTb";
            this.SegmentNumberTb.Size = new System.Drawing.Size(158, 22);
            this.SegmentNumberTb.TabIndex = 0;
            // 
            // SegmentNumberLbl
            // 
            this.SegmentNumberLbl.AutoSize = true;
            this.SegmentNumberLbl.Location = new System.Drawing.Point(7, 18);
            this.SegmentNumberLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SegmentNumberLbl.Name = "SegmentNumberLbl";
            this.SegmentNumberLbl.Size = new System.Drawing.Size(118, 17);
            this.SegmentNumberLbl.TabIndex = 1;
            this.SegmentNumberLbl.Text = "Segment Number";
            // 
            // AnimationCn
            // 
            this.AnimationCn.FormattingEnabled = true;
            this.AnimationCn.Location = new System.Drawing.Point(180, 39);
            this.AnimationCn.Margin = new System.Windows.Forms.Padding(4);
            this.AnimationCn.Name = "AnimationCn";
            this.AnimationCn.Size = new System.Drawing.Size(160, 24);
            this.AnimationCn.TabIndex = 2;
            // 
            // AnimationTypeLbl
            // 
            this.AnimationTypeLbl.AutoSize = true;
            this.AnimationTypeLbl.Location = new System.Drawing.Point(178, 18);
            this.AnimationTypeLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.AnimationTypeLbl.Name = "AnimationTypeLbl";
            this.AnimationTypeLbl.Size = new System.Drawing.Size(106, 17);
            this.AnimationTypeLbl.TabIndex = 3;
            this.AnimationTypeLbl.Text = "Animation Type";
            // 
            // Color1Cb
            // 
            this.Color1Cb.FormattingEnabled = true;
            this.Color1Cb.Location = new System.Drawing.Point(11, 92);
            this.Color1Cb.Margin = new System.Windows.Forms.Padding(4);
            this.Color1Cb.Name = "Color1Cb";
            this.Color1Cb.Size = new System.Drawing.Size(160, 24);
            this.Color1Cb.TabIndex = 4;
            // 
            // Color1Lbl
            // 
            this.Color1Lbl.AutoSize = true;
            this.Color1Lbl.Location = new System.Drawing.Point(7, 70);
            this.Color1Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Color1Lbl.Name = "Color1Lbl";
            this.Color1Lbl.Size = new System.Drawing.Size(53, 17);
            this.Color1Lbl.TabIndex = 5;
            this.Color1Lbl.Text = "Color 1";
            // 
            // Color1IntensityLbl
            // 
            this.Color1IntensityLbl.AutoSize = true;
            this.Color1IntensityLbl.Location = new System.Drawing.Point(178, 70);
            this.Color1IntensityLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Color1IntensityLbl.Name = "Color1IntensityLbl";
            this.Color1IntensityLbl.Size = new System.Drawing.Size(109, 17);
            this.Color1IntensityLbl.TabIndex = 7;
            this.Color1IntensityLbl.Text = "Color 1 Intensity";
            // 
            // Color1IntensityCb
            // 
            this.Color1IntensityCb.FormattingEnabled = true;
            this.Color1IntensityCb.Location = new System.Drawing.Point(179, 92);
            this.Color1IntensityCb.Margin = new System.Windows.Forms.Padding(4);
            this.Color1IntensityCb.Name = "Color1IntensityCb";
            this.Color1IntensityCb.Size = new System.Drawing.Size(160, 24);
            this.Color1IntensityCb.TabIndex = 6;
            // 
            // Color2IntensityLbl
            // 
            this.Color2IntensityLbl.AutoSize = true;
            this.Color2IntensityLbl.Location = new System.Drawing.Point(178, 137);
            this.Color2IntensityLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Color2IntensityLbl.Name = "Color2IntensityLbl";
            this.Color2IntensityLbl.Size = new System.Drawing.Size(109, 17);
            this.Color2IntensityLbl.TabIndex = 11;
            this.Color2IntensityLbl.Text = "Color 2 Intensity";
            // 
            // Color2IntensityCb
            // 
            this.Color2IntensityCb.FormattingEnabled = true;
            this.Color2IntensityCb.Location = new System.Drawing.Point(180, 157);
            this.Color2IntensityCb.Margin = new System.Windows.Forms.Padding(4);
            this.Color2IntensityCb.Name = "Color2IntensityCb";
            this.Color2IntensityCb.Size = new System.Drawing.Size(160, 24);
            this.Color2IntensityCb.TabIndex = 10;
            // 
            // Color2Lbl
            // 
            this.Color2Lbl.AutoSize = true;
            this.Color2Lbl.Location = new System.Drawing.Point(7, 137);
            this.Color2Lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Color2Lbl.Name = "Color2Lbl";
            this.Color2Lbl.Size = new System.Drawing.Size(53, 17);
            this.Color2Lbl.TabIndex = 9;
            this.Color2Lbl.Text = "Color 2";
            // 
            // Color2Cb
            // 
            this.Color2Cb.FormattingEnabled = true;
            this.Color2Cb.Location = new System.Drawing.Point(11, 157);
            this.Color2Cb.Margin = new System.Windows.Forms.Padding(4);
            this.Color2Cb.Name = "Color2Cb";
            this.Color2Cb.Size = new System.Drawing.Size(160, 24);
            this.Color2Cb.TabIndex = 8;
            // 
            // SpeedCb
            // 
            this.SpeedCb.FormattingEnabled = true;
            this.SpeedCb.Location = new System.Drawing.Point(11, 217);
            this.SpeedCb.Margin = new System.Windows.Forms.Padding(4);
            this.SpeedCb.Name = "SpeedCb";
            this.SpeedCb.Size = new System.Drawing.Size(160, 24);
            this.SpeedCb.TabIndex = 12;
            // 
            // PatternCb
            // 
            this.PatternCb.FormattingEnabled = true;
            this.PatternCb.Location = new System.Drawing.Point(180, 216);
            this.PatternCb.Margin = new System.Windows.Forms.Padding(4);
            this.PatternCb.Name = "PatternCb";
            this.PatternCb.Size = new System.Drawing.Size(160, 24);
            this.PatternCb.TabIndex = 13;
            // 
            // DirectionCb
            // 
            this.DirectionCb.FormattingEnabled = true;
            this.DirectionCb.Location = new System.Drawing.Point(10, 271);
            this.DirectionCb.Margin = new System.Windows.Forms.Padding(4);
            this.DirectionCb.Name = "DirectionCb";
            this.DirectionCb.Size = new System.Drawing.Size(160, 24);
            this.DirectionCb.TabIndex = 14;
            // 
            // SpeedLbl
            // 
            this.SpeedLbl.AutoSize = true;
            this.SpeedLbl.Location = new System.Drawing.Point(8, 195);
            this.SpeedLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SpeedLbl.Name = "SpeedLbl";
            this.SpeedLbl.Size = new System.Drawing.Size(49, 17);
            this.SpeedLbl.TabIndex = 15;
            this.SpeedLbl.Text = "Speed";
            // 
            // PatternLbl
            // 
            this.PatternLbl.AutoSize = true;
            this.PatternLbl.Location = new System.Drawing.Point(178, 195);
            this.PatternLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.PatternLbl.Name = "PatternLbl";
            this.PatternLbl.Size = new System.Drawing.Size(54, 17);
            this.PatternLbl.TabIndex = 16;
            this.PatternLbl.Text = "Pattern";
            // 
            // DirectionLbl
            // 
            this.DirectionLbl.AutoSize = true;
            this.DirectionLbl.Location = new System.Drawing.Point(8, 250);
            this.DirectionLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.DirectionLbl.Name = "DirectionLbl";
            this.DirectionLbl.Size = new System.Drawing.Size(64, 17);
            this.DirectionLbl.TabIndex = 17;
            this.DirectionLbl.Text = "Direction";
            // 
            // WriteBtn
            // 
            this.WriteBtn.Location = new System.Drawing.Point(132, 310);
            this.WriteBtn.Margin = new System.Windows.Forms.Padding(4);
            this.WriteBtn.Name = "WriteBtn";
            this.WriteBtn.Size = new System.Drawing.Size(100, 28);
            this.WriteBtn.TabIndex = 18;
            this.WriteBtn.Text = "Write";
            this.WriteBtn.UseVisualStyleBackColor = true;
            this.WriteBtn.Click += new System.EventHandler(this.WriteBtn_Click);
            // 
            // AudibleLbl
            // 
            this.AudibleLbl.AutoSize = true;
            this.AudibleLbl.Location = new System.Drawing.Point(179, 250);
            this.AudibleLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.AudibleLbl.Name = "AudibleLbl";
            this.AudibleLbl.Size = new System.Drawing.Size(69, 21);
            this.AudibleLbl.TabIndex = 20;
            this.AudibleLbl.Text = "Audible";
            // 
            // AudibleCb
            // 
            this.AudibleCb.FormattingEnabled = true;
            this.AudibleCb.Location = new System.Drawing.Point(181, 271);
            this.AudibleCb.Margin = new System.Windows.Forms.Padding(4);
            this.AudibleCb.Name = "AudibleCb";
            this.AudibleCb.Size = new System.Drawing.Size(160, 24);
            this.AudibleCb.TabIndex = 19;
            // 
            // AdvancedOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(371, 351);
            this.Controls.Add(this.AudibleLbl);
            this.Controls.Add(this.AudibleCb);
            this.Controls.Add(this.WriteBtn);
            this.Controls.Add(this.DirectionLbl);
            this.Controls.Add(this.PatternLbl);
            this.Controls.Add(this.SpeedLbl);
            this.Controls.Add(this.DirectionCb);
            this.Controls.Add(this.PatternCb);
            this.Controls.Add(this.SpeedCb);
            this.Controls.Add(this.Color2IntensityLbl);
            this.Controls.Add(this.Color2IntensityCb);
            this.Controls.Add(this.Color2Lbl);
            this.Controls.Add(this.Color2Cb);
            this.Controls.Add(this.Color1IntensityLbl);
            this.Controls.Add(this.Color1IntensityCb);
            this.Controls.Add(this.Color1Lbl);
            this.Controls.Add(this.Color1Cb);
            this.Controls.Add(this.AnimationTypeLbl);
            this.Controls.Add(this.AnimationCn);
            this.Controls.Add(this.SegmentNumberLbl);
            this.Controls.Add(this.SegmentNumberTb);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "AdvancedOptions";
            this.ShowIcon = false;
            this.Text = "Advanced Options";
            this.Load += new System.EventHandler(this.AdvancedOptions_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox SegmentNumberTb;
        private System.Windows.Forms.Label SegmentNumberLbl;
        private System.Windows.Forms.ComboBox AnimationCn;
        private System.Windows.Forms.Label AnimationTypeLbl;
        private System.Windows.Forms.ComboBox Color1Cb;
        private System.Windows.Forms.Label Color1Lbl;
        private System.Windows.Forms.Label Color1IntensityLbl;
        private System.Windows.Forms.ComboBox Color1IntensityCb;
        private System.Windows.Forms.Label Color2IntensityLbl;
        private System.Windows.Forms.ComboBox Color2IntensityCb;
        private System.Windows.Forms.Label Color2Lbl;
        private System.Windows.Forms.ComboBox Color2Cb;
        private System.Windows.Forms.ComboBox SpeedCb;
        private System.Windows.Forms.ComboBox PatternCb;
        private System.Windows.Forms.ComboBox DirectionCb;
        private System.Windows.Forms.Label SpeedLbl;
        private System.Windows.Forms.Label PatternLbl;
        private System.Windows.Forms.Label DirectionLbl;
        private System.Windows.Forms.Button WriteBtn;
        private System.Windows.Forms.Label AudibleLbl;
        private System.Windows.Forms.ComboBox AudibleCb;
    }
}
