/*
 * Drives the test-taking window as a non-admin user: choosing among enabled tests, stepping
 * through a test's enabled stems, reviewing, finishing, quitting and timing out, and checks the
 * saved Score each time. Helpers add the user and tests to the shared database and log in through
 * the login window, so Program.User is the taker when each TestForm is built.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Weldalia.TestMaker;
using Weldalia.Utils;
using Xunit;

public class TestFormTests : UiTest
{
    static User Taker(string username)
    {
        // An enabled account with no flags, so it is not an admin.
        Host.CreateUser(new User(0, username, username, Crypto.Hash64("pw"), true, 0));
        Ui.Login(username, "pw");
        return Program.User;
    }

    static Test MakeTest(string name, long size, bool percent, params bool[] stems)
    {
        // Five marks per stem, so a run of two stems totals 10.
        var test = new Test(0, name, "About " + name, size, 5, 1, true, 0) { InPercentage = percent };
        Host.CreateTest(test);
        // Stems are made from the last one down, each with index i, yet Q1 is expected first, so
        // order comes from the index. Stem i answers option i % 4 + 1, so Q1 answers b and Q3
        // answers d, and each stem is enabled as stems[i - 1] says.
        for (int i = stems.Length; i > 0; i--)
            Host.CreateStem(new Stem(0, test.Id, i, "Q" + i, "a", "b", "c", "d", i % 4 + 1, stems[i - 1], 0));
        return test;
    }

    static TestForm Start(Test test)
    {
        TestForm form = Ui.Show(new TestForm());
        ComboBox tests = Ui.Field<ComboBox>(form, "stestComboBox");
        tests.SelectedItem = tests.Items.Cast<Test>().Single(t => t.Id == test.Id);
        Ui.Click(form, "nextButton");
        return form;
    }

    static string Text(TestForm form, string label)
    {
        return Ui.Field<Label>(form, label).Text;
    }

    [Fact]
    public void PasswordChangeTakesEffectAtTheNextLogin()
    {
        Taker("paul");
        using (TestForm form = Ui.Show(new TestForm()))
            Ui.Run(() => Ui.Click(form, "reviButton"), Ui.Fill("secret"));
        Assert.Equal(new[] { "Invalid username or password." }, Ui.Login("paul", "pw", DialogResult.OK));
        Ui.Login("paul", "secret");
        Assert.Equal("paul", Program.User.Username);
    }

    [Fact]
    public void OnlyEnabledTestsAreOfferedWithTheirDescription()
    {
        Test shown = MakeTest("Shown", 1, false, true), hidden = MakeTest("Hidden", 1, false, true);
        hidden.Status = false;
        Host.UpdateTest(hidden);
        Taker("olga");
        using (TestForm form = Ui.Show(new TestForm()))
        {
            ComboBox tests = Ui.Field<ComboBox>(form, "stestComboBox");
            Assert.Contains(tests.Items.Cast<Test>(), t => t.Id == shown.Id);
            Assert.DoesNotContain(tests.Items.Cast<Test>(), t => t.Id == hidden.Id);
            Assert.False(Ui.Field<Button>(form, "nextButton").Enabled);
            tests.SelectedItem = tests.Items.Cast<Test>().Single(t => t.Id == shown.Id);
            Assert.Equal("About Shown", Text(form, "instLabel"));
            Assert.True(Ui.Field<Button>(form, "nextButton").Enabled);
        }
        // Every enabled test in the shared database is turned off to reach the empty case, and the
        // finally block turns them back on.
        Test[] enabled = Host.Tests.Where(t => t.Status).ToArray();
        try
        {
            foreach (Test t in enabled) { t.Status = false; Host.UpdateTest(t); }
            using (TestForm form = Ui.Show(new TestForm()))
            {
                Assert.Equal(new object[] { "No tests found" }, Ui.Field<ComboBox>(form, "stestComboBox").Items.Cast<object>());
                Assert.False(Ui.Field<Button>(form, "nextButton").Enabled);
            }
        }
        finally { foreach (Test t in enabled) { t.Status = true; Host.UpdateTest(t); } }
    }

    [Fact]
    public void TakingATestMovesBetweenStemsKeepsAnswersAndSavesTheFinishedScore()
    {
        // Size 2 over Q1 to Q4 with Q2 disabled: the run is expected to show Q1, then Q3, and stop
        // there.
        Test test = MakeTest("Run", 2, false, true, false, true, true);
        User user = Taker("rita");
        using (TestForm form = Start(test))
        {
            RadioButton a = Ui.Field<RadioButton>(form, "opt1Radio"), b = Ui.Field<RadioButton>(form, "opt2Radio");
            Assert.Equal(new[] { "Q1", "Question 1 of 2", "Next" }, new[] { Text(form, "questLabel"), Text(form, "infoLabel"), Ui.Field<Button>(form, "nextButton").Text });
            // Option b is Q1's answer.
            b.PerformClick();
            Ui.Click(form, "nextButton");
            Assert.Equal(new[] { "Q3", "Finish" }, new[] { Text(form, "questLabel"), Ui.Field<Button>(form, "nextButton").Text });
            // Q3 is still open, so the review counts one unanswered question.
            Assert.Equal(new[] { "1 question is unanswered." }, Ui.Run(() => Ui.Click(form, "reviButton"), DialogResult.OK));
            Ui.Click(form, "prevButton");
            Assert.True(b.Checked);
            Ui.Click(form, "nextButton");
            // Moving forward again, Q3 shows no choice, while going back kept Q1's choice.
            Assert.False(b.Checked);
            // Option a is wrong for Q3, so only Q1's 5 marks count.
            a.PerformClick();
            Assert.Equal(new[] { "All questions are answered." }, Ui.Run(() => Ui.Click(form, "reviButton"), DialogResult.OK));
            // Answering No keeps the test running on Q3.
            Assert.Equal(new[] { "Finish the test?" }, Ui.Run(() => Ui.Click(form, "nextButton"), DialogResult.No));
            Assert.Equal("Q3", Text(form, "questLabel"));
            Ui.Run(() => Ui.Click(form, "nextButton"), DialogResult.Yes);
            Score score = test.Scores.Last();
            // FlagText gives the flag's key, such as Finished, which the admin grid shows as
            // display text.
            Assert.Equal(new object[] { user.Id, 5L, 10L, "Finished" }, new object[] { score.UserId, score.Marks, score.Total, score.FlagText });
            Assert.Equal("Score: 5 out of 10", Ui.Field<Panel>(form, "bodyPanel").Controls[0].Text);
            // Next on the score page closes the window.
            Ui.Click(form, "nextButton");
            Assert.False(form.Visible);
        }
    }

    [Fact]
    public void ATestWithNoEnabledStemStaysOnThePicker()
    {
        // One stem that is disabled, so there is nothing to show.
        Test test = MakeTest("Void", 3, false, false);
        Taker("vera");
        using (TestForm form = Ui.Show(new TestForm()))
        {
            ComboBox tests = Ui.Field<ComboBox>(form, "stestComboBox");
            tests.SelectedItem = tests.Items.Cast<Test>().Single(t => t.Id == test.Id);
            Assert.Equal(new[] { "This test has no stems." }, Ui.Run(() => Ui.Click(form, "nextButton"), DialogResult.OK));
            // Nothing is started: no test is held, and the picker stays in view.
            Assert.Null(Ui.Field<Test>(form, "test"));
            Assert.True(Ui.Field<Panel>(form, "testPanel").Visible);
        }
    }

    [Fact]
    public void QuittingAndRunningOutOfTimeSaveTheirScore()
    {
        Test quit = MakeTest("Quit", 1, false, true), late = MakeTest("Late", 2, true, true, true);
        Taker("quinn");
        using (TestForm form = Start(quit))
        {
            Assert.Equal(new[] { "Do you really want to quit?" }, Ui.Run(() => Ui.Click(form, "quitButton"), DialogResult.No));
            // Declining the quit saves no score.
            Assert.Empty(quit.Scores);
            Ui.Run(() => Ui.Click(form, "quitButton"), DialogResult.Yes);
            Assert.Equal("Terminated", quit.Scores.Last().FlagText);
            // Quitting saves a Terminated score but keeps the window open.
            Assert.True(form.Visible);
        }
        using (TestForm form = Start(late))
        {
            Ui.Field<RadioButton>(form, "opt2Radio").PerformClick();
            // Duration is cut on the form's own test object so its timer runs out fast. The loop
            // pumps messages until the form clears its timer field, and the out-of-time box is
            // answered along the way.
            Ui.Field<Test>(form, "test").Duration = 1;
            Assert.Equal(new[] { "You are out of time." }, Ui.Run(() =>
            {
                while (Ui.Field<object>(form, "timer") != null) { Application.DoEvents(); Thread.Sleep(20); }
            }, DialogResult.OK));
            Score score = late.Scores.Last();
            // Q1 answered with b still counts, giving 5 of 10 marks.
            Assert.Equal(new object[] { 5L, 10L, "TimedUp" }, new object[] { score.Marks, score.Total, score.FlagText });
            // P0 formats 0.5 in the current culture, so the label is compared with that same
            // formatting.
            Assert.Equal("Score: " + (0.5).ToString("P0"), Ui.Field<Panel>(form, "bodyPanel").Controls[0].Text);
        }
    }
}
