/*
 * Drives the admin window and checks the results through Host. Tab 0 is a log for import and
 * export, tab 1 holds users, tab 2 tests, tab 3 the stems of the test chosen in the first test
 * list, and tab 4 the scores of the test chosen in the second. Cell 0 of each grid row holds the
 * row's model object. All tests share one database, so each test makes its own records and finds
 * them by id or name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Weldalia.TestMaker;
using Weldalia.Utils;
using Xunit;

public class AdminTests : UiTest
{
    static AdminForm Open(int tab)
    {
        AdminForm form = Ui.Show(new AdminForm());
        // New, Edit and Delete are shared by every tab and act on the selected one, so the tab is
        // set first.
        Ui.Field<TabControl>(form, "tabControl").SelectedIndex = tab;
        return form;
    }

    static DataGridView Grid(AdminForm form, int tab)
    {
        return Ui.Field<DataGridView[]>(form, "dataGridViews")[tab];
    }

    static object[] Items(AdminForm form, int tab)
    {
        return Grid(form, tab).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value).ToArray();
    }

    static void Select(AdminForm form, int tab, object item)
    {
        DataGridView grid = Grid(form, tab);
        grid.ClearSelection();
        // Here == on object compares references, so item must be the very object from this grid;
        // an equal copy read from Host is not found, and First throws.
        grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value == item).Selected = true;
    }

    static ComboBox TestList(AdminForm form, int index)
    {
        // Index 0 picks the test for stems, and index 1 picks it for scores.
        return Ui.Field<ComboBox[]>(form, "testComboBoxes")[index];
    }

    [Fact]
    public void NewUserIsListedAndLogsInWhileBlankAndExistingUsernamesKeepTheDialogOpen()
    {
        using (AdminForm form = Open(1))
        {
            // Boxes go name, username, password. After each refused entry, OK returns to the same
            // dialog, and null keeps a box's text, so the name stays while only the username
            // changes.
            Assert.Equal(new[] { "The field Username cannot be blank.", "The user admin already exists." },
                Ui.Run(() => Ui.Click(form, "newButton"), Ui.Fill("Carl", ""), DialogResult.OK, Ui.Fill(null, "admin"), DialogResult.OK, Ui.Fill(null, "carl", "pw")));
            User carl = Items(form, 1).Cast<User>().Single(u => u.Username == "carl");
            Ui.Login("carl", "pw");
            Assert.Equal(carl.Id, Program.User.Id);
            Assert.Equal("No", Grid(form, 1).Rows.Cast<DataGridViewRow>().Last().Cells[3].Value);
        }
    }

    [Fact]
    public void EditKeepsAnUntouchedPasswordStoresAChangedOneAndDisables()
    {
        var dora = new User(0, "Dora", "dora", Crypto.Hash64("pw"), true, 0);
        Host.CreateUser(dora);
        using (AdminForm form = Open(1))
        {
            User listed = Items(form, 1).Cast<User>().Single(u => u.Id == dora.Id);
            // With no row selected, Edit opens nothing, so Run returns an empty list.
            Grid(form, 1).ClearSelection();
            Assert.Empty(Ui.Run(() => Ui.Click(form, "editButton")));
            Select(form, 1, listed);
            // Only the name and the fourth box change, and index 0 there grants admin rights. The
            // old password still works afterward, so an untouched password box keeps the stored
            // hash.
            Ui.Run(() => Ui.Click(form, "editButton"), Ui.Fill("Dora B", null, null, 0));
            Ui.Login("dora", "pw");
            Assert.True(Program.User.IsAdmin);
            Assert.Equal("Dora B", Program.User.Name);
            Select(form, 1, listed);
            // This sets a new password, and index 1 in the fifth box disables the account.
            Ui.Run(() => Ui.Click(form, "editButton"), Ui.Fill(null, null, "new", null, 1));
            Assert.Equal(new[] { "Invalid username or password." }, Ui.Login("dora", "pw", DialogResult.OK));
            // The new password matches, but the account is refused as disabled, so no user is set.
            Assert.Equal(new[] { "This user is disabled." }, Ui.Login("dora", "new", DialogResult.OK));
            Assert.Null(Program.User);
        }
    }

    [Fact]
    public void DeleteAsksFirstAndTakesTheUsersScores()
    {
        var eve = new User(0, "Eve", "eve", Crypto.Hash64("pw"), true, 0);
        Host.CreateUser(eve);
        var test = new Test(0, "Eve's test", "", 1, 1, 1, true, 0);
        Host.CreateTest(test);
        // A score ties the user to a test, so its removal can be checked.
        Host.SaveScore("2026-01-01 10:00:00", eve.Id, test.Id, 1, 1, ScoreFlag.Finished);
        using (AdminForm form = Open(1))
        {
            User listed = Items(form, 1).Cast<User>().Single(u => u.Id == eve.Id);
            Select(form, 1, listed);
            Assert.Equal(new[] { "Delete the selected items?" }, Ui.Run(() => Ui.Click(form, "deleteButton"), DialogResult.No));
            Assert.Contains(listed, Items(form, 1));
            Ui.Run(() => Ui.Click(form, "deleteButton"), DialogResult.Yes);
            Assert.DoesNotContain(listed, Items(form, 1));
        }
        Assert.DoesNotContain(Host.Users, u => u.Id == eve.Id);
        // No score is left on the test after the user is deleted.
        Assert.Empty(test.Scores);
    }

    [Fact]
    public void TestsAreMadeRenamedAndDeletedInEveryTestList()
    {
        Host.CreateTest(new Test(0, "History", "", 1, 1, 1, true, 0));
        using (AdminForm form = Open(2))
        {
            // A single space counts as blank. The last reply sets name, info, size 10, marks per
            // stem 2, duration 30 and three lists; the assert below reads indexes 0, 0, 1 as
            // Randomize true, InPercentage true and Status false.
            Assert.Equal(new[] { "The field Name cannot be blank.", "The test History already exists." },
                Ui.Run(() => Ui.Click(form, "newButton"), Ui.Fill(" "), DialogResult.OK, Ui.Fill("History"), DialogResult.OK,
                    Ui.Fill("Geo", "Capitals", 10, 2, 30, 0, 0, 1)));
            Test geo = Items(form, 2).Cast<Test>().Single(t => t.Name == "Geo");
            Test stored = Host.GetTest(geo.Id)[0];
            Assert.Equal(new object[] { "Capitals", 10L, 2L, 30L, true, true, false },
                new object[] { stored.Info, stored.Size, stored.MarkPerStem, stored.Duration, stored.Randomize, stored.InPercentage, stored.Status });
            Assert.Contains(geo, TestList(form, 0).Items.Cast<object>());
            // Selecting it in the scores list checks that a rename also reaches a selected item.
            TestList(form, 1).SelectedItem = geo;
            Select(form, 2, geo);
            // Index 1 in the sixth box turns Randomize off.
            Ui.Run(() => Ui.Click(form, "editButton"), Ui.Fill("Geography", null, null, null, null, 1));
            Assert.Equal("Geography", Host.GetTest(geo.Id)[0].Name);
            Assert.False(Host.GetTest(geo.Id)[0].Randomize);
            Assert.Equal("Geography", TestList(form, 1).Items.Cast<Test>().Single(t => t.Id == geo.Id).ToString());
            Assert.Equal("Geography", Grid(form, 2).Rows.Cast<DataGridViewRow>().Single(r => r.Cells[0].Value == geo).Cells[1].Value);
            Select(form, 2, geo);
            Ui.Run(() => Ui.Click(form, "deleteButton"), DialogResult.Yes);
            Assert.DoesNotContain(geo, TestList(form, 0).Items.Cast<object>());
            Assert.DoesNotContain(geo, TestList(form, 1).Items.Cast<object>());
            Assert.Empty(Host.GetTest(geo.Id));
        }
    }

    [Fact]
    public void StemsOfTheChosenTestAreMadeEditedAndDeletedInIndexOrder()
    {
        var test = new Test(0, "Sums", "", 5, 1, 1, true, 0);
        Host.CreateTest(test);
        using (AdminForm form = Open(3))
        {
            // New is off on the stems tab until a test is chosen.
            Assert.False(Ui.Field<Button>(form, "newButton").Enabled);
            TestList(form, 0).SelectedItem = TestList(form, 0).Items.Cast<Test>().Single(t => t.Id == test.Id);
            // Boxes go index, question, options A to D, answer. This stem has index 2 and the next
            // one index 1, yet that one is listed first, so the grid orders stems by index.
            Ui.Run(() => Ui.Click(form, "newButton"), Ui.Fill(2, "2+2?", "3", "4", "5", "6", 2));
            // A one-space Option C is refused; the retry sets only the fifth box, which is that
            // option.
            Assert.Equal(new[] { "The field Option C cannot be blank." },
                Ui.Run(() => Ui.Click(form, "newButton"), Ui.Fill(1, "1+1?", "2", "3", " ", "5", 1), DialogResult.OK, Ui.Fill(null, null, null, null, "4")));
            Assert.Equal(new[] { "1+1?", "2+2?" }, Items(form, 3).Select(o => o.ToString()));
            Stem first = (Stem)Items(form, 3)[0];
            Select(form, 3, first);
            // Index 3 moves this stem after the one at index 2, so the order flips; answer 4 and
            // index 1 in the last box are stored as Answer 4 and Status false.
            Ui.Run(() => Ui.Click(form, "editButton"), Ui.Fill(3, null, null, null, null, null, 4, 1));
            Assert.Equal(new[] { "2+2?", "1+1?" }, Items(form, 3).Select(o => o.ToString()));
            Stem stored = test.Stems.Single(s => s.Id == first.Id);
            Assert.Equal(new object[] { 3L, "4", 4L, false }, new object[] { stored.Index, stored.Option3, stored.Answer, stored.Status });
            Select(form, 3, first);
            Ui.Run(() => Ui.Click(form, "deleteButton"), DialogResult.Yes);
            Assert.Equal(new[] { "2+2?" }, test.Stems.Select(s => s.Question));
            Assert.Equal(new[] { "2+2?" }, Items(form, 3).Select(o => o.ToString()));
        }
    }

    [Fact]
    public void ScoresOfTheChosenTestAreShownAndDeleted()
    {
        var test = new Test(0, "Scored", "", 5, 1, 1, true, 0);
        Host.CreateTest(test);
        // User id 1 belongs to the account that the grid names Administrator below.
        Host.SaveScore("2026-02-03 04:05:06", 1, test.Id, 3, 5, ScoreFlag.TimedUp);
        using (AdminForm form = Open(4))
        {
            TestList(form, 1).SelectedItem = TestList(form, 1).Items.Cast<Test>().Single(t => t.Id == test.Id);
            // Skip(1) drops the object cell; the flag's display text follows marks and total.
            Assert.Equal(new object[] { "2026-02-03 04:05:06", "Administrator", 3L, 5L, "Timed up" },
                Grid(form, 4).Rows[0].Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value));
            Assert.False(Ui.Field<Button>(form, "newButton").Enabled);
            Select(form, 4, Items(form, 4)[0]);
            Ui.Run(() => Ui.Click(form, "deleteButton"), DialogResult.Yes);
            Assert.Empty(Items(form, 4));
        }
        Assert.Empty(test.Scores);
    }

    /// <summary>
    /// Answers the import or export dialog: the path goes in its single text box, and category is
    /// the list index, which the log shows as 1 for tests, 2 for stems and 3 for scores.
    /// </summary>
    static Action<Form> Port(int category, string file)
    {
        return d =>
        {
            d.Controls.OfType<TextBox>().Single().Text = file;
            d.Controls.OfType<ComboBox>().Single().SelectedIndex = category;
            ((Button)d.AcceptButton).PerformClick();
        };
    }

    static string[] Log(AdminForm form)
    {
        return Grid(form, 0).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
    }

    [Fact]
    public void ExportedTestsStemsAndScoresComeBackByImportAndTheLogTellsOfIt()
    {
        var test = new Test(0, "Kept", "", 5, 1, 1, true, 0);
        // This is taken before Kept exists, so count is the number of tests the import must
        // report.
        int count = Host.Tests.Length + 1;
        Host.CreateTest(test);
        Host.CreateStem(new Stem(0, test.Id, 1, "Q?", "a", "b", "c", "d", 1, true, 0));
        Host.SaveScore("2026-03-04 05:06:07", 1, test.Id, 4, 5, ScoreFlag.Terminated);
        string tests = Path.GetTempFileName(), stems = Path.GetTempFileName(), scores = Path.GetTempFileName(), bad = Path.GetTempFileName();
        File.WriteAllText(bad, "not an export");
        using (AdminForm form = Open(0))
        {
            Grid(form, 0).ClearSelection();
            // On the log tab, Edit exports and New imports.
            Ui.Run(() => Ui.Click(form, "editButton"), Port(1, tests));
            Ui.Run(() => Ui.Click(form, "editButton"), Port(2, stems));
            Ui.Run(() => Ui.Click(form, "editButton"), Port(3, scores));
            Assert.Equal(new[] { "Exporting Tests to " + tests + "...", "Success.", "Exporting Stems to " + stems + "...", "Success.",
                "Exporting Scores to " + scores + "...", "Success." }, Log(form).Skip(1));
            // Scores are removed through Host first, then every test through the grid, so only the
            // files can bring them back.
            foreach (Score score in Host.Tests.SelectMany(t => t.Scores)) Host.DeleteScore(score.Id);
            Ui.Field<TabControl>(form, "tabControl").SelectedIndex = 2;
            Grid(form, 2).SelectAll();
            Ui.Run(() => Ui.Click(form, "deleteButton"), DialogResult.Yes);
            Assert.Empty(Host.Tests);
            Assert.Empty(Host.GetStems(0));
            Ui.Field<TabControl>(form, "tabControl").SelectedIndex = 0;
            // Imports follow the export order: tests, stems, scores.
            Ui.Run(() => Ui.Click(form, "newButton"), Port(1, tests));
            Ui.Run(() => Ui.Click(form, "newButton"), Port(2, stems));
            Ui.Run(() => Ui.Click(form, "newButton"), Port(3, scores));
            Assert.Contains("Importing Kept...", Log(form));
            Assert.Contains("Importing Q?...", Log(form));
            Assert.Contains("Imported " + count + " items.", Log(form));
            // Kept is found by name, since it comes back as a new object in the grid.
            Test kept = Items(form, 2).Cast<Test>().Single(t => t.Name == "Kept");
            Assert.Contains(kept, TestList(form, 0).Items.Cast<object>());
            TestList(form, 0).SelectedItem = kept;
            Assert.Equal(new[] { "Q?" }, Items(form, 3).Select(o => o.ToString()));
            TestList(form, 1).SelectedItem = kept;
            Assert.Equal(new object[] { "2026-03-04 05:06:07", "Administrator", 4L, 5L, "Terminated" },
                Assert.Single(Grid(form, 4).Rows.Cast<DataGridViewRow>()).Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value));
            // Category 0 with a file that is no export ends the log with an error line.
            Ui.Run(() => Ui.Click(form, "newButton"), Port(0, bad));
            Assert.StartsWith("Error: ", Log(form).Last());
            // Delete on the log tab asks nothing and clears the log back to its welcome line.
            Ui.Click(form, "deleteButton");
            Assert.Equal(new[] { "Welcome to Test Taker Engine administration. Copyright (c) 2013 Jane Doe. All rights reserved." }, Log(form));
        }
    }
}
