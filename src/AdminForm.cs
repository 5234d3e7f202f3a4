/*
 * Runs the administration window: five tabs, each with a read-only grid, for the log, users,
 * tests, the stems of a chosen test and the scores of a chosen test. Three shared buttons change
 * meaning with the tab. On the log tab they import, export and clear; on the other tabs they
 * create, edit and delete records through Host. After each Host call the handler updates the grid
 * with addToDataGridView or editDataGridViewRow, so the screen matches the store without a reload.
 * Each grid row keeps its record object in a hidden first column, which handlers read back from
 * the selected row. Shown reloads users and tests; choosing a test in a picker fills the stems or
 * scores grid.
 */
using Weldalia.TestMaker;
using Weldalia.Utils.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public class AdminForm : Form
{
    /// <summary>
    /// Localized status captions, set in _Load. Load fires before Shown, so they are ready before
    /// any record row is added.
    /// </summary>
    string enabled, disabled;

    TabControl tabControl = new TabControl();
    /// <summary>
    /// Array slots match tab order: 0 log, 1 users, 2 tests, 3 stems, 4 scores.
    /// </summary>
    TabPage[] tabPages = new TabPage[5];
    DataGridView[] dataGridViews = new DataGridView[5];

    /// <summary>
    /// Slot 0 belongs to the stems tab and slot 1 to the scores tab, so a picker's slot is its tab
    /// index minus 3.
    /// </summary>
    Label[] testLabels = new Label[2];
    ComboBox[] testComboBoxes = new ComboBox[2];

    Button
        newButton = new Button(), editButton = new Button(),
        deleteButton = new Button(), closeButton = new Button();

    public AdminForm()
    {
        Initialize();
    }

    void Initialize()
    {
        SuspendLayout();
        tabControl.SuspendLayout();

        Icon = Global.GetIcon("Icon.Main");
        Font = SystemFonts.MessageBoxFont;
        Text = string.Format("{0} - {1}", Locale.GetString("AdminForm"), "Test Taker Engine");

        tabControl.Location = new Point(15, 15);
        tabControl.SizeMode = TabSizeMode.Fixed;

        DataGridViewTextBoxColumn col = null;
        // The first entry of each row is the tab title key; the rest are header keys. Each grid
        // gets one hidden column plus one column per header.
        string[][] arr = new string[][] {
            new string[] { "System", "Log" },
            new string[] { "Users", "Name", "Username", "Administrator", "Status" },
            new string[] { "Tests", "Name", "Description", "Size", "MarkPerStem", "Duration", "Status" },
            new string[] { "Stems", "Index", "Question", "Option1", "Option2", "Option3", "Option4", "Answer", "Status" },
            new string[] { "Scores", "Date", "Name", "Marks", "Total", "Status" }
        };

        for (int i = 0; i < arr.Length; i++)
        {
            tabPages[i] = new TabPage();
            tabPages[i].UseVisualStyleBackColor = true;
            tabPages[i].Text = Locale.GetString(arr[i][0]);

            dataGridViews[i] = new DataGridView();
            dataGridViews[i].AllowUserToAddRows = false;
            dataGridViews[i].AllowUserToDeleteRows = false;
            dataGridViews[i].ReadOnly = true;
            dataGridViews[i].SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViews[i].Location = new Point(15, 15);
            // Insert, F2 and Delete forward to New, Edit and Delete, but only while that button is
            // enabled. The keyboard therefore obeys the same rules as enableButtons.
            dataGridViews[i].KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Insert && newButton.Enabled)
                    newButton.PerformClick();
                else if (e.KeyCode == Keys.F2 && editButton.Enabled)
                    editButton.PerformClick();
                else if (e.KeyCode == Keys.Delete && deleteButton.Enabled)
                    deleteButton.PerformClick();
            };

            // Hidden column 0 holds the record object itself, or 0 for log rows, so handlers can
            // recover the record from Cells[0].Value.
            col = new DataGridViewTextBoxColumn();
            col.Visible = false;
            dataGridViews[i].Columns.Add(col);

            for (int j = 1; j < arr[i].Length; j++)
            {
                col = new DataGridViewTextBoxColumn();
                col.HeaderText = Locale.GetString(arr[i][j]);
                dataGridViews[i].Columns.Add(col);
            }

            // Only the stems and scores tabs (3 and 4) get a "select test" label and picker above
            // their grid.
            if (i >= 3)
            {
                int index = i - 3;
                testLabels[index] = new Label();
                testLabels[index].Text = Locale.GetString("SelectTest");
                testLabels[index].TextAlign = ContentAlignment.MiddleLeft;
                testLabels[index].Location = dataGridViews[i].Location;
                testLabels[index].Size = new Size(120, 22);

                testComboBoxes[index] = new ComboBox();
                testComboBoxes[index].DropDownStyle = ComboBoxStyle.DropDownList;
                testComboBoxes[index].Sorted = true;
                testComboBoxes[index].Location = new Point(testLabels[index].Right, testLabels[index].Top);
                testComboBoxes[index].SelectedIndexChanged += testComboBox_SelectedIndexChanged;

                // With the label at top 15 and height 22, the grid moves to 37 + 15 = 52, which
                // leaves a 15-pixel gap under the picker.
                dataGridViews[i].Top = testLabels[index].Bottom + testLabels[index].Top;

                tabPages[i].Controls.Add(testLabels[index]);
                tabPages[i].Controls.Add(testComboBoxes[index]);
            }

            tabPages[i].Controls.Add(dataGridViews[i]);
        }

        newButton.Size = new Size(100, 26);
        newButton.Click += (s, e) =>
        {
            // A fresh dialog is made per click. The finally block disposes it even when a
            // cancelled dialog returns early from inside the try.
            AdminDialog d = new AdminDialog();

            try
            {
                switch (tabControl.SelectedIndex)
                {
                    // Import: the dialog starts with Object set to true. Afterwards, the type of
                    // d.Object picks the label logged, and d.Name is passed to Crypto.Deserialize
                    // as the source.
                    case 0:
                    {
                        d.Text = Locale.GetString("Import");
                        d.Object = true;
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        addToDataGridView(Locale.FormatString("ImportingXFromY", new object[]
                            {
                                Locale.GetString(d.Object is User ? "Users" : d.Object is Test ? "Tests" : d.Object is Stem ? "Stems"
                                : d.Object is Score ? "Scores" : "Unknown"), 
                                d.Name }));

                        // The count rises for every deserialized element, even one of none of the
                        // four handled types.
                        int count = 0;
                        try
                        {
                            // The result must cast to object[]. Any failure here, including a bad
                            // cast or a Host error, is caught below and turned into an error
                            // message rather than a message box.
                            foreach (object o in (object[])Weldalia.Utils.Crypto.Deserialize(d.Name))
                            {
                                if (o is User)
                                {
                                    addToDataGridView(Locale.FormatString("ImportingX", new object[] { ((User)o).Name }));

                                    Host.CreateUser((User)o);
                                    // Imported users and tests are also added to their grids, and
                                    // tests to both pickers. Stems and scores are only logged,
                                    // because their grids fill from a selected test.
                                    addToDataGridView(o);
                                }
                                else if (o is Test)
                                {
                                    addToDataGridView(Locale.FormatString("ImportingX", new object[] { ((Test)o).Name }));

                                    Host.CreateTest((Test)o);
                                    addToDataGridView(o);
                                }
                                else if (o is Stem)
                                {
                                    addToDataGridView(Locale.FormatString("ImportingX", new object[] { ((Stem)o).Question }));
                                    Host.CreateStem((Stem)o);
                                }
                                else if (o is Score)
                                {
                                    addToDataGridView(Locale.FormatString("ImportingX", new object[]
                                        { ((Score)o).Test + " - " + ((Score)o).User }));
                                    Host.CreateScore((Score)o);
                                }

                                count++;
                            }

                            // The summary string replaces d.Object, so the shared
                            // addToDataGridView call after the switch writes it to the log.
                            d.Object = Locale.FormatString("ImportedX", count);
                        }
                        catch (Exception ex) { d.Object = Locale.FormatString("ErrorX", ex.Message); }
                    }
                    break;

                    case 1:
                    {
                        d.Text = Locale.GetString("NewUser");
                        // New users, tests and stems start enabled (Status true) before the dialog
                        // edits them.
                        d.Object = new User() { Status = true };
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        Host.CreateUser((User)d.Object);
                    }
                    break;

                    case 2:
                    {
                        d.Text = Locale.GetString("NewTest");
                        d.Object = new Test() { Status = true };
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        Host.CreateTest((Test)d.Object);
                    }
                    break;

                    case 3:
                    {
                        d.Text = Locale.GetString("NewStem");
                        d.Object = new Stem() { Status = true };
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        ((Stem)d.Object).TestId = ((Test)testComboBoxes[0].SelectedItem).Id;
                        // On the line above, the stem's TestId came from the stems-tab picker.
                        // enableButtons keeps New disabled on this tab until a test is picked, so
                        // SelectedItem is set here.
                        Host.CreateStem((Stem)d.Object);
                    }
                    break;
                }

                // Adds the new record to its grid, or the import summary to the log on tab 0.
                addToDataGridView(d.Object);
                // Column 1 holds the stem Index, so stems stay in index order after an insert.
                if (d.Object is Stem) dataGridViews[3].Sort(dataGridViews[3].Columns[1], System.ComponentModel.ListSortDirection.Ascending);
                enableButtons();
            }
            catch (Exception ex)
            {
                // Errors from Host calls or casts are shown in a message box, and the grids are
                // left as they were.
                MessageBox.Show(Locale.FormatString("ErrorX", ex.Message), "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { d.Dispose(); }
        };

        editButton.Size = newButton.Size;
        editButton.Click += (s, e) =>            
        {
            // The log tab (0) may export with no row selected; every other tab needs a selected
            // row.
            DataGridViewSelectedRowCollection rows = dataGridViews[tabControl.SelectedIndex].SelectedRows;
            if (rows.Count == 0 && tabControl.SelectedIndex > 0) return;
            AdminDialog d = new AdminDialog();

            DataGridViewRow row = rows.Count > 0 ? rows[0] : null;
            // The dialog edits the very object stored in the row's hidden column, so Host receives
            // the same instance the grid shows. It is null when nothing is selected.
            d.Object = row?.Cells[0].Value;

            try
            {
                switch (tabControl.SelectedIndex)
                {
                    case 0:
                    {
                        // Export: the dialog starts with Object set to false. The type of d.Object
                        // afterwards picks which collection is serialized to d.Name.
                        d.Text = Locale.GetString("Export");
                        d.Object = false;
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        addToDataGridView(Locale.FormatString("ExportingXToY", new object[]
                            {
                                Locale.GetString(d.Object is User ? "Users" : d.Object is Test ? "Tests" : d.Object is Stem ? "Stems"
                                : d.Object is Score ? "Scores" : "Unknown"), 
                                d.Name }) + "..." );

                        try
                        {
                            if (d.Object is User) Weldalia.Utils.Crypto.Serialize(Host.Users, d.Name);
                            else if (d.Object is Test) Weldalia.Utils.Crypto.Serialize(Host.Tests, d.Name);
                            else if (d.Object is Stem) Weldalia.Utils.Crypto.Serialize(Host.GetStems(0), d.Name);
                            else if (d.Object is Score)
                            {
                                // Scores are gathered from every test in Host.Tests into one array
                                // before serializing.
                                List<Score> scores = new List<Score>();
                                foreach (Test test in Host.Tests) scores.AddRange(test.Scores);
                                Weldalia.Utils.Crypto.Serialize(scores.ToArray(), d.Name);
                            }
                            
                            addToDataGridView(Locale.GetString("Success") + ".");
                        }
                        catch (Exception ex)
                        {
                            addToDataGridView(Locale.FormatString("ErrorX", ex.Message));
                        }
                    }
                    // Export returns here instead of breaking, so it skips the row update below;
                    // the finally still disposes the dialog.
                    return;

                    case 1:
                    {
                        d.Text = Locale.GetString("EditUser");
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        Host.UpdateUser((User)d.Object);
                    }
                    break;

                    case 2:
                    {
                        d.Text = Locale.GetString("EditTest");
                        if (d.ShowDialog(this) != DialogResult.OK) return;
                        Host.UpdateTest((Test)d.Object);

                        // If a picker was showing the edited test, its grid is cleared. The test
                        // is then removed and re-added, so the sorted picker places it by its
                        // current text.
                        for (int i = 0; i < testComboBoxes.Length; i++)
                        {
                            if (d.Object.Equals(testComboBoxes[i].SelectedItem))
                                dataGridViews[i + 3].Rows.Clear();

                            testComboBoxes[i].Items.Remove(d.Object);
                            testComboBoxes[i].Items.Add(d.Object);
                        }
                    }
                    break;

                    case 3:
                    {
                        d.Text = Locale.GetString("EditStem");
                        if (d.ShowDialog(this) != DialogResult.OK) return;

                        Host.UpdateStem((Stem)d.Object);
                    }
                    break;
                }

                // Rewrites the selected row's cells in place from the edited object, using the
                // same column layout as addToDataGridView.
                editDataGridViewRow(row, d.Object);
                if (d.Object is Stem) dataGridViews[3].Sort(dataGridViews[3].Columns[1], System.ComponentModel.ListSortDirection.Ascending);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Locale.FormatString("ErrorX", ex.Message), "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Passing a null sender reloads users, tests and pickers without clearing the log
                // or touching the buttons, which the Shown path would do.
                _Shown(null, EventArgs.Empty); 
            }
            finally { d.Dispose(); }
        };

        deleteButton.Size = editButton.Size;
        deleteButton.Click += (s, e) =>
        {
            int i = tabControl.SelectedIndex;
            // Every tab except the log asks first. No is the default button, and only Yes goes on,
            // so No and Cancel both abort.
            if (i > 0 && MessageBox.Show(Locale.GetString("ConfirmDelete"), "Test Taker Engine",
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            switch (i)
            {
                case 0:
                    // Clearing the log leaves the welcome line as its only entry.
                    dataGridViews[i].Rows.Clear();
                    addToDataGridView(Locale.FormatString("AdminWelcome", "Test Taker Engine")
                        + " Copyright (c) 2013 Jane Doe. All rights reserved.");
                    break;

                case 1:
                    // Each selected row is deleted in Host by the Id of its stored record, then
                    // removed from the grid.
                    foreach (DataGridViewRow row in dataGridViews[i].SelectedRows)
                    {
                        Host.DeleteUser(((User)row.Cells[0].Value).Id);
                        dataGridViews[i].Rows.Remove(row);
                    } break;

                case 2:
                    foreach (DataGridViewRow row in dataGridViews[i].SelectedRows)
                    {
                        Test test = (Test)row.Cells[0].Value;
                        Host.DeleteTest(test.Id);
                        dataGridViews[i].Rows.Remove(row);

                        // Index i + j + 1 reaches the picker tabs: with i = 2, j = 0 gives the
                        // stems grid (3) and j = 1 the scores grid (4). A grid showing the deleted
                        // test is cleared and the test leaves both pickers.
                        for (int j = 0; j < testComboBoxes.Length; j++)
                        {
                            if (test.Equals(testComboBoxes[j].SelectedItem))
                                dataGridViews[i + j + 1].Rows.Clear();
                            testComboBoxes[j].Items.Remove(test);
                        }
                    } break;

                case 3:
                    foreach (DataGridViewRow row in dataGridViews[i].SelectedRows)
                    {
                        Host.DeleteStem(((Stem)row.Cells[0].Value).Id);
                        dataGridViews[i].Rows.Remove(row);
                    } break;

                case 4:
                    foreach (DataGridViewRow row in dataGridViews[i].SelectedRows)
                    {
                        Host.DeleteScore(((Score)row.Cells[0].Value).Id);
                        dataGridViews[i].Rows.Remove(row);
                    } break;
            }

            // Recomputes Edit and Delete, which stay enabled only while the grid still has rows.
            enableButtons();
        };

        closeButton.Text = Locale.GetString("Close");
        closeButton.Size = deleteButton.Size;
        closeButton.Click += (s, e) => { Close(); };

        // Switching tabs refreshes both the button captions and their enabled state.
        tabControl.SelectedIndexChanged += (s, e) => updateButtons();

        Load += _Load;
        Shown += _Shown;
        SizeChanged += _SizeChanged;

        // 100 * 4 + 90 = 490 pixels, room for four buttons and their 15-pixel margins.
        MinimumSize = new Size(newButton.Width * 4 + 90, 0);

        tabControl.Controls.AddRange(tabPages);
        Controls.AddRange(new Control[] { tabControl, newButton, editButton, deleteButton, closeButton });

        // Layout resumes only after all tabs and buttons are added, so positioning runs once.
        tabControl.ResumeLayout(false);
        ResumeLayout(false);
        tabControl.PerformLayout();
        PerformLayout();
    }

    void _Load(object s, EventArgs e)
    {
        // Status captions are fetched at load time, after Locale is set, and reused for every row.
        enabled = Locale.GetString("Enabled");
        disabled = Locale.GetString("Disabled");

        Size = new Size(800, 600);
        CenterToScreen();
    }

    void _Shown(object s, EventArgs e)
    {
        // The loop starts at 1, so the log grid keeps its lines while the record grids are
        // emptied.
        for (int i = 1; i < dataGridViews.Length; i++)
            dataGridViews[i].Rows.Clear();

        // Pickers are cleared first because adding each test below appends it to both pickers
        // again.
        foreach (ComboBox comboBox in testComboBoxes)
            comboBox.Items.Clear();

        foreach (User user in Host.Users)
            addToDataGridView(user);

        foreach (Test test in Host.Tests)
            addToDataGridView(test);

        // Only the real Shown event runs this. Clicking Delete while the log tab is selected
        // clears the log and writes the welcome line.
        if (s != null)
        {
            deleteButton.PerformClick();
            dataGridViews[0].Select();
            updateButtons();
        }
    }

    void _SizeChanged(object s, EventArgs e)
    {
        // Skipped while minimized, when the client area shrinks and the sizes below would turn
        // negative.
        if (WindowState == FormWindowState.Minimized) return;

        // The three action buttons sit in a row at bottom left, and Close sits at bottom right,
        // all with 15-pixel margins.
        newButton.Location = new Point(15, ClientSize.Height - (newButton.Height + 15));
        editButton.Location = new Point(newButton.Right + 15, newButton.Top);
        deleteButton.Location = new Point(editButton.Right + 15, editButton.Top);
        closeButton.Location = new Point(ClientSize.Width - (closeButton.Width + 15), deleteButton.Top);

        tabControl.Size = new Size(ClientSize.Width - 30, closeButton.Top - 30);
        // The tabs share the width equally: a 770-pixel tab control gives (770 - 15) / 5 = 151
        // pixels per tab.
        tabControl.ItemSize = new Size((tabControl.Width - 15) / tabPages.Length, 26);

        // Every grid is sized from the visible page, or the first page before one is selected,
        // since all pages share one client size.
        TabPage tabPage = tabControl.SelectedTab != null ? tabControl.SelectedTab : tabPages[0];
        for (int i = 0; i < tabPages.Length; i++)
        {
            dataGridViews[i].Size = new Size(tabPage.ClientSize.Width - 30, tabPage.ClientSize.Height - 30);
            
            if (i >= 3)
            {
                int index = i - 3;
                testComboBoxes[index].Size = new Size(dataGridViews[i].Width - testLabels[index].Width, testLabels[index].Height);
                // Picker-tab grids lose label height plus top (22 + 15 = 37) so they fit below the
                // picker.
                dataGridViews[i].Height -= testLabels[index].Height + testLabels[index].Top;
            }

            // The width is divided by the visible column count, which excludes the hidden column:
            // for example, a 600-pixel users grid with 5 columns gives 600 / 4 = 150 each.
            foreach (DataGridViewColumn col in dataGridViews[i].Columns)
                col.Width = dataGridViews[i].ClientSize.Width / (dataGridViews[i].Columns.Count - 1);
        }
    }

    void testComboBox_SelectedIndexChanged(object s, EventArgs e)
    {
        // The sender picks the slot: the first picker drives stems (grid 3) and the second drives
        // scores (grid 4).
        int index = s.Equals(testComboBoxes[0]) ? 0 : 1;
        Test test = (Test)testComboBoxes[index].SelectedItem;
        // A cleared selection returns before clearing the grid, so the old rows stay.
        if (test == null) return;

        dataGridViews[index + 3].Rows.Clear();
        if (index == 0)
        {
            foreach (Stem stem in test.Stems)
                addToDataGridView(stem);
        }
        else
        {
            foreach (Score score in test.Scores)
                addToDataGridView(score);
        }

        // Picking a test on the stems tab is what enables New there.
        enableButtons();
    }

    void addToDataGridView(object obj)
    {
        // Dispatches by runtime type. Strings become log lines with 0 in the hidden column; other
        // types are silently ignored, and so is null.
        if (obj is string)
        {
            dataGridViews[0].Rows.Add(new object[] { 0, obj });
            return;
        }

        if (obj is User)
        {
            User u = (User)obj;
            dataGridViews[1].Rows.Add(new object[]
                { 
                    u, u.Name, u.Username, 
                    Locale.GetString(u.IsAdmin ? "Yes" : "No"),
                    u.Status ? enabled : disabled
                });
            return;
        }

        if (obj is Test)
        {
            Test t = (Test)obj;
            dataGridViews[2].Rows.Add(new object[]
                {
                    t, t.Name, t.Info, t.Size, t.MarkPerStem, t.Duration, 
                    t.Status ? enabled : disabled
                });

            // Every test shown also joins both pickers, so callers adding a test need not touch
            // the pickers themselves.
            for (int i = 0; i < testComboBoxes.Length; i++)
                testComboBoxes[i].Items.Add(t);
            return;
        }

        if (obj is Stem)
        {
            Stem s = (Stem)obj;
            dataGridViews[3].Rows.Add(new object[]
                {
                    s, s.Index, s.Question, s.Option1, s.Option2, s.Option3, s.Option4,
                    s.Answer, s.Status ? enabled : disabled
                });
            return;
        }

        if (obj is Score)
        {
            Score o = (Score)obj;
            // The score status is the localized FlagText rather than the enabled and disabled
            // captions.
            dataGridViews[4].Rows.Add(new object[]
                { 
                    o, o.Date, o.User, o.Marks, o.Total,
                    Locale.GetString(o.FlagText), 
                });
        }
    }

    /// <summary>
    /// Overwrites an existing row's cells in the same order as addToDataGridView. There is no Score
    /// branch, because Edit stays disabled on the scores tab.
    /// </summary>
    void editDataGridViewRow(DataGridViewRow row, object obj)
    {
        if (obj is User)
        {
            User u = (User)obj;
            row.SetValues(new object[]
                { 
                    u, u.Name, u.Username, 
                    Locale.GetString(u.IsAdmin ? "Yes" : "No"),
                    u.Status ? enabled : disabled
                });
            return;
        }

        if (obj is Test)
        {
            Test t = (Test)obj;
            row.SetValues(new object[]
                {
                    t, t.Name, t.Info, t.Size, t.MarkPerStem, t.Duration, 
                    t.Status ? enabled : disabled
                });
            return;
        }

        if (obj is Stem)
        {
            Stem s = (Stem)obj;
            row.SetValues(new object[]
                {
                    s, s.Index, s.Question, s.Option1, s.Option2, s.Option3, s.Option4, 
                    s.Answer, s.Status ? enabled : disabled
                });
        }
    }

    void enableButtons()
	{
        int i = tabControl.SelectedIndex;
		// The log tab always allows Export and Clear; record tabs allow Edit and Delete only while
		// their grid has rows.
		editButton.Enabled = deleteButton.Enabled = i == 0 || (dataGridViews[i].Rows.Count > 0);
        
        // The stems tab needs a picked test for New. The scores tab disables New and Edit, leaving
        // only Delete.
        if (i == 3)
            newButton.Enabled = testComboBoxes[0].SelectedIndex >= 0;
        else if (i == 4)
            newButton.Enabled = editButton.Enabled = false;
        else if (!newButton.Enabled) newButton.Enabled = true; 
	}

    void updateButtons()
    {
        enableButtons();
        // On the log tab the same buttons read Import, Export and Clear; the handlers branch on
        // the same tab index.
        if (tabControl.SelectedIndex == 0)
        {
            newButton.Text = Locale.GetString("Import");
            editButton.Text = Locale.GetString("Export");
            deleteButton.Text = Locale.GetString("Clear");
            return;
        }

        newButton.Text = Locale.GetString("New");
        editButton.Text = Locale.GetString("Edit");
        deleteButton.Text = Locale.GetString("Delete");
    }
}
