namespace MelveRo
{
    partial class SplashScreen
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            label2 = new Label();
            progressBar1 = new ProgressBar();
            label3 = new Label();
            SuspendLayout();
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Font = new Font("Showcard Gothic", 48F, FontStyle.Bold);
            label2.ForeColor = Color.Tomato;
            label2.Location = new Point(113, 177);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(569, 79);
            label2.TabIndex = 15;
            label2.Text = "DRANEREL®    2.7";
            label2.TextAlign = ContentAlignment.MiddleLeft;
            //
            // progressBar1
            //
            progressBar1.Location = new Point(214, 335);
            progressBar1.MarqueeAnimationSpeed = 10;
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(389, 9);
            progressBar1.Step = 30;
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 17;
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Font = new Font("Showcard Gothic", 24F, FontStyle.Bold);
            label3.ForeColor = Color.Tomato;
            label3.Location = new Point(113, 152);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(176, 40);
            label3.TabIndex = 18;
            label3.Text = "GALRIREX";
            label3.TextAlign = ContentAlignment.MiddleLeft;
            //
            // SplashScreen
            //
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.HotTrack;
            ClientSize = new Size(800, 450);
            Controls.Add(label3);
            Controls.Add(progressBar1);
            Controls.Add(label2);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "SplashScreen";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Welcome";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion


    }
}
