/*
 * Runs a full-screen, always-on-top test session in a centred 800x600 panel. The form opens on a
 * test picker, where the second footer button changes the user's password. Next starts the chosen
 * test: up to the test's size of active stems, an optional shuffle, and a one-second countdown.
 * The form then steps through questions, storing the chosen option (1 to 4) per stem, with 0
 * meaning unanswered. Finishing, quitting or running out of time all go through EndTest. EndTest
 * scores once, saves through Host and shows the result. The visibility of the quit and previous
 * buttons tells the close and next handlers which phase the form is in.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Weldalia.TestMaker;
using Weldalia.Utils;

using Resources = Weldalia.Utils.Resources.Global;
using Locale    = Weldalia.Utils.Resources.Locale;

public class TestForm : Form {
    /// <summary>
    /// Outcome codes passed to Host.SaveScore with the score; each end path passes exactly one of
    /// them.
    /// </summary>
    private enum Flags : long {
        FINISHED    = 1,
        QUITED      = 2,
        OUT_OF_TIME = 4,
    }

    /// <summary>
    /// Non-null only while a test is running; EndTest clears it, and its null check uses that to
    /// ignore a second end request.
    /// </summary>
    private System.Windows.Forms.Timer timer;
    private Test test;
    private Stem[] stems;
    /// <summary>
    /// One entry per stem in stems: 0 means unanswered, and 1 to 4 mean options A to D, as set by
    /// _RadioClick and compared against Stem.Answer.
    /// </summary>
    private long[] answers;
    /// <summary>
    /// Index into stems of the question on screen; StartTest sets it to -1 so the first
    /// ShowStem(true) moves it to 0.
    /// </summary>
    private int stemIndex;

    private Panel formPanel   = new Panel();
    private   Panel headPanel = new Panel();
    private     PictureBox picBox = new PictureBox();
    private     Label titleLabel  = new Label();
    private     Label descLabel   = new Label();
    private     Label timerLabel  = new Label();

    private   Panel bodyPanel = new Panel();
    private     Panel testPanel = new Panel();
    private       Label stestLabel      = new Label();
    private       ComboBox stestComboBox = new ComboBox();
    private       Label instLabel = new Label();
    private     Label  questLabel    = new Label();
    private     Label  bevelLabel    = new Label();
    private     RadioButton opt1Radio = new RadioButton();
    private     RadioButton opt2Radio = new RadioButton();
    private     RadioButton opt3Radio = new RadioButton();
    private     RadioButton opt4Radio = new RadioButton();

    private   Panel footPanel = new Panel();
    private     Button quitButton = new Button();
    private     Button reviButton = new Button();
    private     Button prevButton = new Button();
    private     Button nextButton = new Button();
    private     Label  infoLabel  = new Label();

    public TestForm() { Initialize(); }

    private void Initialize() {
        SuspendLayout();

        //form
        this.Icon            = Resources.GetIcon("Icon.Main");
        this.TopMost         = true;
        this.BackColor       = Color.Black;
        this.FormBorderStyle = FormBorderStyle.None;
        // The form covers the whole primary screen in black, and formPanel is centred on it below.
        this.Size            = Screen.PrimaryScreen.Bounds.Size;

        //form panel
        formPanel.Size        = new Size(800, 600);
        formPanel.Location    = new Point((Width  - formPanel.Width ) / 2,
                                          (Height - formPanel.Height) / 2);
        formPanel.BackColor   = SystemColors.Control;

        //head panel
        headPanel.BackColor   = Color.LightGray;
        headPanel.Dock        = DockStyle.Top;
        headPanel.Size        = new Size(formPanel.Width, 95);

        //pic box
        picBox.Image          = Resources.GetImage("Image.Icon");
        picBox.Size           = picBox.Image.Size;
        picBox.Location       = new Point(15, 23);

        //title label
        titleLabel.Text       = "Test Taker Engine";
        titleLabel.Font       = new Font("Cambria", 24, FontStyle.Bold);
        titleLabel.Size       = new Size(headPanel.Width / 2, 40);
        titleLabel.Location   = new Point(picBox.Right + 5, 15);

        //desc label
        descLabel.Text        = Locale.GetString("ProductTagline");
        descLabel.TextAlign   = ContentAlignment.BottomLeft;
        descLabel.Font        = new Font("Tahoma", 8, FontStyle.Bold);
        descLabel.Size        = new Size(titleLabel.Width, 17);
        descLabel.Location    = new Point(titleLabel.Left + 6, titleLabel.Bottom);

        //timer label
        timerLabel.Text       = "00:00";
        timerLabel.TextAlign  = ContentAlignment.MiddleRight;
        timerLabel.Font       = new Font("Consolas", 36);
        timerLabel.Size       = new Size(200, 70);
        timerLabel.Location   = new Point(headPanel.Width - (timerLabel.Width + 15), 15);

        //body panel
        bodyPanel.BorderStyle = BorderStyle.FixedSingle;
        bodyPanel.Dock        = DockStyle.Fill;
        bodyPanel.Font        = new Font("Arial", 10);

        //quest label
        questLabel.AutoSize   = true;
        questLabel.Location   = new Point(30, 30);

        //bevel label
        bevelLabel.BorderStyle= BorderStyle.Fixed3D;
        bevelLabel.Height     = 2;
        bevelLabel.Left       = questLabel.Left;

        //radio buttons
        opt1Radio.Left = opt2Radio.Left = opt3Radio.Left = opt4Radio.Left = questLabel.Left;

        opt1Radio.Click += _RadioClick;
        opt2Radio.Click += _RadioClick;
        opt3Radio.Click += _RadioClick;
        opt4Radio.Click += _RadioClick;

        //test panel
        testPanel.BorderStyle = BorderStyle.FixedSingle;
        testPanel.BackColor   = Color.LightGray;
        testPanel.Font        = this.Font;
        testPanel.Size        = new Size(480, 240);

        //select test:
        stestLabel.Text       = Locale.GetString("SelectTest") + ":";
        stestLabel.TextAlign  = ContentAlignment.MiddleLeft;
        stestLabel.Size       = new Size(130, 22);
        stestLabel.Location   = new Point(15, 15);

        //combo box
        stestComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        // The combo fills the rest of the row with a matching right margin: 480 - (130 + 15 * 2) =
        // 320 wide, placed at x 145, so it ends at 465.
        stestComboBox.Size     = new Size(testPanel.Width - (stestLabel.ClientSize.Width + stestLabel.Left * 2), stestLabel.Height);
        stestComboBox.Location = new Point(stestLabel.Right, stestLabel.Top);

        stestComboBox.SelectedIndexChanged += (s, e) => {
            // The combo is disabled before the no-tests placeholder string is added in _Load, so
            // this check keeps that string from reaching the cast to Test. Only a real selection
            // enables the start button.
            if (stestComboBox.Enabled) {
                instLabel.Text = ((Test)stestComboBox.SelectedItem).Info;
                if (!nextButton.Enabled) nextButton.Enabled = true;
            }
        };

        //instructions:
        instLabel.BackColor  = SystemColors.Control;
        instLabel.BorderStyle= BorderStyle.FixedSingle;
        instLabel.Location   = new Point(stestLabel.Left, stestLabel.Bottom + 10);
        instLabel.Padding    = new Padding(5, 5, 0, 5);

        //foot panel
        footPanel.BackColor    = headPanel.BackColor;
        footPanel.Dock         = DockStyle.Bottom;
        footPanel.Size         = new Size(headPanel.Width, 56);

        //button quit:
        quitButton.UseVisualStyleBackColor = true;
        quitButton.Text       = Locale.GetString("Quit");
        quitButton.Size       = new Size(100, 26);
        quitButton.Location   = new Point(15, 15);
        quitButton.Click     += (s, e) => Close();

        //button review:
        reviButton.UseVisualStyleBackColor = true;
        reviButton.Text       = Locale.GetString("Password");
        reviButton.Size       = quitButton.Size;
        reviButton.Location   = new Point(quitButton.Right + 15, quitButton.Top);
        // Before a test starts, this button changes the password. During a test it shows how many
        // answers are still 0.
        reviButton.Click     += (s, e) => {
            if (test == null) {
                AdminDialog dialog = new AdminDialog() {
                    Text = Locale.GetString("ChangePassword"),
                    Object = "PASS",
                };
                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    // Only the Hash64 digest of the dialog's text is stored on the user before it
                    // is saved through Host.
                    Program.User.Password = Crypto.Hash64((string)dialog.Object);
                    Host.UpdateUser(Program.User);
                }
                dialog.Dispose();
                return;
            }

            int count = 0;
            for (int i = 0; i < answers.Length; i++) {
                if (answers[i] == 0) count++;
            }

            if (count == 0) {
                MessageBox.Show(Locale.GetString("AllQuestionsAnswered"), //all questions answered
                        "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else {
                // For example, answers {2, 0, 0, 4} give count 2 and the plural message.
                MessageBox.Show(Locale.FormatString(count == 1 ? "1QuestionUnanswered" : "XQuestionsUnanswered", count),
                        "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        };

        //button previous
        prevButton.UseVisualStyleBackColor = true;
        prevButton.Text        = Locale.GetString("Previous");
        prevButton.Size        = reviButton.Size;
        // Puts prev and next side by side against the right edge: 800 - (100 + 15) * 2 = 570, so
        // prev spans 570 to 670 and next spans 685 to 785.
        prevButton.Location    = new Point(footPanel.Width - (prevButton.Width + 15) * 2, reviButton.Top);
        prevButton.Click      += (s, e) => ShowStem(false);

        //button next
        nextButton.UseVisualStyleBackColor = true;
        nextButton.Text        = Locale.GetString("Start");
        nextButton.Size        = prevButton.Size;
        nextButton.Location    = new Point(prevButton.Right + 15, prevButton.Top);
        // The phase is read from state. With no test this is Start. With prev visible the test is
        // running. With prev hidden the score is showing, so this button closes the form.
        nextButton.Click      += (s, e) => {
            if (test == null) StartTest();
            else {
                if (prevButton.Visible) ShowStem(true);
                else Close();
            }
        };

        infoLabel.TextAlign    = ContentAlignment.MiddleCenter;
        // The label fills the gap between the review and previous buttons, from 230 to 570, which
        // is 340 wide.
        infoLabel.Size         = new Size(prevButton.Left - reviButton.Right, reviButton.Height);
        infoLabel.Location     = new Point(reviButton.Right, reviButton.Top);

        //append components
        headPanel.Controls.AddRange(new Control[] { picBox, titleLabel, descLabel, timerLabel });

        testPanel.Controls.AddRange(new Control[] { stestLabel, stestComboBox, instLabel });

        bodyPanel.Controls.Add(testPanel);

        footPanel.Controls.AddRange(new Control[] { quitButton, reviButton, prevButton, nextButton, infoLabel });

        // bodyPanel is added first so that, in WinForms docking order, the top and bottom panels
        // are docked first and the Fill panel takes the space left between them.
        formPanel.Controls.AddRange(new Control[] { bodyPanel, headPanel, footPanel });

        //append events
        this.Load    += _Load;
        this.Closing += _Closing;

        //fin
        Controls.Add(formPanel);
        ResumeLayout(false);
        PerformLayout();
    }

    private void _Load(object s, EventArgs e) {
        // This is done in Load rather than Initialize because it needs bodyPanel's client size
        // after docking has sized it.
        testPanel.Location = new Point((bodyPanel.ClientSize.Width  - testPanel.Width ) / 2,
                                       (bodyPanel.ClientSize.Height - testPanel.Height) / 2);
        instLabel.Size     = new Size(testPanel.ClientSize.Width  - 30, testPanel.ClientSize.Height - (instLabel.Top + 15));

        //load tests available
        foreach (Test tst in Host.Tests) {
            // Only tests whose Status is true are listed.
            if(tst.Status) stestComboBox.Items.Add(tst);
        }

        if (stestComboBox.Items.Count == 0) {
            stestComboBox.Enabled = false;
            stestComboBox.Items.Add(Locale.GetString("NoTestsFound"));
            stestComboBox.SelectedIndex = 0;
        }

        prevButton.Hide();
        nextButton.Enabled = false;
        infoLabel.Hide();
    }

    private void _Closing(object s, CancelEventArgs e) {
        // A hidden quit button means EndTest has already run, so the close goes ahead without
        // asking.
        if (!quitButton.Visible) return;

        if (MessageBox.Show(Locale.GetString("ConfirmQuit"),
                "Test Taker Engine", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
            // Confirming before any test has started lets the form close. During a test, a Yes
            // ends it as quitted and the close is cancelled, so the score screen stays up.
            if (test == null) return;
            EndTest((long)Flags.QUITED);
        }
        e.Cancel = true;
    }

    private void _RadioClick(object s, EventArgs e) {
        object[] obs = new object[]{opt1Radio, opt2Radio, opt3Radio, opt4Radio};
        for (int i = 0; i < obs.Length; i++) {
            if (s.Equals(obs[i])) {
                // The option position is stored 1-based, so clicking opt3Radio records 3 for the
                // current stem.
                answers[stemIndex] = (i + 1);
                break;
            }
        }
    }

    private void StartTest() {
        ArrayList list = new ArrayList();

        test = (Test)stestComboBox.SelectedItem;

        foreach (Stem stm in test.Stems) {
            // Takes active stems in source order until test.Size are collected. The shuffle below
            // only reorders this subset.
            if (list.Count >= test.Size) break;
            if(stm.Status) list.Add(stm);
        }
        stems = (Stem[])list.ToArray(typeof(Stem));

        if (stems.Length == 0) {
            test = null;
            MessageBox.Show(Locale.GetString("NoStemsInTest"),
                        "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }

        // The shuffle is done in place on the stems array.
        if (test.Randomize) Crypto.Shuffle<Stem>(stems);

        // Duration is treated as minutes here and turned into seconds on the Test object itself.
        // The tick handler counts it down: 90 shows "01:30", then "01:29".
        test.Duration *= 60;
        timer = new System.Windows.Forms.Timer { Interval = 1000 };

        timer.Tick += (s, e) => {
            test.Duration -= 1;
            timerLabel.Text = String.Format("{0:00}:{1:00}", test.Duration / 60, test.Duration % 60);
            // When the countdown reaches zero, the test is ended as out of time.
            if (test.Duration <= 0) EndTest((long)Flags.OUT_OF_TIME);
        };
        timer.Start();

        answers = new long[stems.Length];
        stemIndex = -1;

        bodyPanel.Controls.Clear();
        // The separator spans the body minus the 30-pixel left margin on both sides. Its width
        // also caps the question label, whose AutoSize makes long questions wrap, and the radio
        // buttons.
        bevelLabel.Width = bodyPanel.ClientSize.Width - bevelLabel.Left * 2;
        questLabel.MaximumSize = new Size(bevelLabel.Width, 0);
        opt1Radio.Width = opt2Radio.Width = opt3Radio.Width = opt4Radio.Width = bevelLabel.Width;
        bodyPanel.Controls.AddRange(new Control[] { questLabel, 
            opt1Radio, opt2Radio, opt3Radio, opt4Radio, bevelLabel });
       
        testPanel.Hide();
        reviButton.Text = Locale.GetString("Review");
        infoLabel.Show();
        prevButton.Show();

        // prevButton must be visible before this call; otherwise the next handler would take the
        // close path instead of showing the first stem.
        nextButton.PerformClick();
    }

    private void ShowStem(bool isNext) {
        stemIndex += isNext ? 1 : -1;

        // Stepping past the last stem asks for confirmation. Declining moves the index back to the
        // last stem and shows it again.
        if(stemIndex == stems.Length) {
            if(MessageBox.Show(Locale.GetString("ConfirmFinish"),
                           "Test Taker Engine", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation,
                               MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                EndTest((long)Flags.FINISHED);
                return;
            }
            stemIndex--;
        } 
        else {
            // The button reads Finish on the last stem and goes back to Next on the first stem or
            // when stepping back from the last. For example, with 3 stems, index 2 shows Finish
            // and going back to 1 shows Next. With one stem, index 0 is also the last, so Finish
            // wins.
            if (stemIndex == stems.Length - 1) nextButton.Text = Locale.GetString("Finish");
            else if (stemIndex == 0 || (!isNext && stemIndex == stems.Length - 2)) {
                nextButton.Text = Locale.GetString("Next");
            }
        }
        
        questLabel.Text    = stems[stemIndex].Question;
        opt1Radio.Text     = String.Format("A.  {0}", stems[stemIndex].Option1);
        // Each radio's checked state is restored from answers, so revisiting a stem shows the
        // earlier choice, and an unanswered stem shows none.
        opt1Radio.Checked  = (answers[stemIndex] == 1);

        opt2Radio.Text     = String.Format("B.  {0}", stems[stemIndex].Option2);
        opt2Radio.Checked  = (answers[stemIndex] == 2);

        opt3Radio.Text     = String.Format("C.  {0}", stems[stemIndex].Option3);
        opt3Radio.Checked  = (answers[stemIndex] == 3);

        opt4Radio.Text     = String.Format("D.  {0}", stems[stemIndex].Option4);
        opt4Radio.Checked  = (answers[stemIndex] == 4);

        // The separator sits below the question with a gap equal to the question's top margin
        // (30). The options are stacked 15 pixels apart beneath it, since question height varies.
        bevelLabel.Top = questLabel.Bottom + questLabel.Top;
        opt1Radio.Top = bevelLabel.Bottom + 15;
        opt2Radio.Top = opt1Radio.Bottom + 15;
        opt3Radio.Top = opt2Radio.Bottom + 15;
        opt4Radio.Top = opt3Radio.Bottom + 15;

        prevButton.Enabled = !(stemIndex == 0);
        infoLabel.Text     = Locale.FormatString("QuestionXOfY", stemIndex + 1, stems.Length);
    }

    private void EndTest(long flags) {
        // The timer doubles as a "still running" flag, so a later tick, quit or finish after the
        // first end does nothing.
        if (timer == null) return;

        timer.Stop();
        timer = null;
        timerLabel.Text = "00:00";

        long score = 0, total = 0;

        // Each stem adds MarkPerStem to the total, and each exact match with Stem.Answer adds it
        // to the score. For example, 10 stems at 2 marks with 7 correct give 14 out of 20, or 70%
        // in percentage mode.
        for (int i = 0; i < stems.Length; i++) {
            total += test.MarkPerStem;
            if (stems[i].Answer == answers[i]) {
                score += test.MarkPerStem;
            }
        }
        Host.SaveScore(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Program.User.Id, test.Id, score, total, flags);

        if (flags == (long)Flags.OUT_OF_TIME) {
            MessageBox.Show(Locale.GetString("YouAreOutOfTime"),
                "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        Label lb = new Label();
        if (test.InPercentage) {
            lb.Text = String.Format("{0}: {1:P0}", Locale.GetString("Score"), Convert.ToDouble(score) / Convert.ToDouble(total));
        }
        else {
            lb.Text = Locale.FormatString("ScoreXOutOfY", score, total);
        }
        lb.TextAlign = ContentAlignment.MiddleCenter;
        lb.Font      = new Font("Cambria", 40);
        lb.ForeColor = Color.Green;
        lb.Size      = bodyPanel.ClientSize;

        bodyPanel.Controls.Clear();
        bodyPanel.Controls.Add(lb);

        // Hiding quit and prev moves the form to its closed phase: the next button now closes, and
        // _Closing lets the close through without asking.
        quitButton.Hide();
        reviButton.Hide();
        infoLabel.Hide();
        prevButton.Hide();
        nextButton.Text = Locale.GetString("Close"); 
    }
}
