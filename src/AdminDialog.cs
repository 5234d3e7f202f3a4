/*
 * Builds one of five modal layouts at load time, chosen by the runtime type of the public Object
 * field: editors for a User, a Test or a Stem, a password prompt when Object is a string, and a
 * category-and-file picker when it is a bool. Each builder creates its controls, places every row
 * relative to the one above it, and sizes the client area to end 15 pixels below the buttons. The
 * editors' Save handlers validate required text, copy the edited values back into the same object
 * the caller passed in, and set DialogResult to OK. The prompt and picker instead replace Object
 * with their result, and the picker also stores the chosen path in the form's Name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Weldalia.Utils;
using Weldalia.Utils.Resources;
using Weldalia.TestMaker;

public class AdminDialog : Form {
  /// <summary>
  /// Input and output of the dialog; it must be assigned before the form loads, because _Load reads
  /// its type to pick a layout. If it matches none of the five tested types, no controls are added.
  /// </summary>
  public object Object;
  public AdminDialog() {
    Font = SystemFonts.MessageBoxFont;
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = MinimizeBox = false;
    // Controls are built in the Load handler rather than the constructor, so a caller can create
    // the dialog first and set Object afterwards.
    Load += new EventHandler(this._Load);
  }

  private void _Load(object s, EventArgs e) {
    // Layout is suspended while the builder adds and positions many controls, then resumed and
    // performed once at the end.
    this.SuspendLayout();
    if (Object is User) {
      makeUser();
    }
    else if (Object is Test) {
      makeTest();
    }
    else if (Object is Stem) {
      makeStem();
    }
    else if (Object is string) {
      makePrompt();
    }
    else if (Object is bool) { // true for import and false for export
      makePort();
    }
    // Centering runs after the builder has set Width and ClientSize, so it uses the final size of
    // the form.
    CenterToParent();
    this.ResumeLayout(false);
    PerformLayout();
  }

  private void makeUser() {
    User user = (User) this.Object;
    // When a password is stored, the box is filled with this fixed placeholder instead of the
    // stored value; the Save handler treats unchanged placeholder text as "keep the current
    // password". With a null Password there is no placeholder and the box starts empty.
    string magicPass = (user.Password==null ? null : "~!#@>?<^&%");

    var nameLabel = new Label();
    var nameTextBox = new TextBox();
    var userLabel = new Label();
    var userTextBox = new TextBox();
    var passLabel = new Label();
    var passTextBox = new TextBox();
    var isAdminLabel = new Label();
    var isAdminCombo = new ComboBox();
    var statusLabel = new Label();
    var statusCombo = new ComboBox();
    var saveButton = new Button();
    var cancelButton = new Button();
    // ClientSize.Width derived from this size drives the text box widths below; the height is
    // replaced later to fit the buttons.
    Size = new Size(400, 220);

    nameLabel.Text = Locale.GetString("Name")+":";
    nameLabel.TextAlign = ContentAlignment.MiddleLeft;
    nameLabel.Size = new Size(120, 22);
    nameLabel.Location = new Point(15, 15);

    nameTextBox.Text = user.Name;
    // Name holds the localized field caption so the blank-field warning can name the field the
    // user left empty.
    nameTextBox.Name = Locale.GetString("Name");
    // The label spans x=15 to 135, and the box takes the client width minus 150 (label 120 plus
    // 15-pixel margins on each side), so for a client width W it runs from 135 to W-15.
    nameTextBox.Size = new Size(ClientSize.Width-(nameLabel.Width+30), nameLabel.Height);
    nameTextBox.Location = new Point(nameLabel.Right, nameLabel.Top);


    userLabel.Text = Locale.GetString("Username")+":";
    userLabel.TextAlign = nameLabel.TextAlign;
    userLabel.Size = nameLabel.Size;
    userLabel.Location = new Point(nameLabel.Left, nameLabel.Bottom+10);

    userTextBox.Text = user.Username;
    userTextBox.Name = Locale.GetString("Username");
    userTextBox.Size = nameTextBox.Size;
    userTextBox.Location = new Point(nameTextBox.Left, userLabel.Top);


    passLabel.Text = Locale.GetString("Password")+":";
    passLabel.TextAlign = nameLabel.TextAlign;
    passLabel.Size = nameLabel.Size;
    passLabel.Location = new Point(nameLabel.Left, userLabel.Bottom+10);

    passTextBox.Text = magicPass;
    passTextBox.UseSystemPasswordChar = true;
    passTextBox.Size = userTextBox.Size;
    passTextBox.Location = new Point(userTextBox.Left, passLabel.Top);


    isAdminLabel.Text = Locale.GetString("Administrator")+":";
    isAdminLabel.TextAlign = passLabel.TextAlign;
    isAdminLabel.Size = passLabel.Size;
    isAdminLabel.Location = new Point(nameLabel.Left, passLabel.Bottom+10);

    isAdminCombo.DropDownStyle = ComboBoxStyle.DropDownList;
    isAdminCombo.Size = userTextBox.Size;
    isAdminCombo.Location = new Point(isAdminLabel.Right, isAdminLabel.Top);
    isAdminCombo.Items.AddRange(new string[] {Locale.GetString("Yes"), Locale.GetString("No")});
    // Index 0 is "Yes" and 1 is "No"; the Save handler maps index 0 back to true.
    isAdminCombo.SelectedIndex = (user.IsAdmin ? 0 : 1);


    statusLabel.Text = Locale.GetString("Status")+":";
    statusLabel.TextAlign = userLabel.TextAlign;
    statusLabel.Size = userLabel.Size;
    statusLabel.Location = new Point(userLabel.Left, isAdminLabel.Bottom+10);

    statusCombo.DropDownStyle = ComboBoxStyle.DropDownList;
    statusCombo.Size = userTextBox.Size;
    statusCombo.Location = new Point(userTextBox.Left, statusLabel.Top);
    statusCombo.Items.AddRange(new string[] {Locale.GetString("Enabled"), Locale.GetString("Disabled")});
    statusCombo.SelectedIndex = (user.Status ? 0 : 1);


    saveButton.Text = Locale.GetString("Save");
    saveButton.Size = new Size(90, 26);
    // Save starts 195 pixels left of the combo's right edge: Save covers R-195 to R-105, the
    // 15-pixel gap follows, and Cancel covers R-90 to R, so the pair ends flush with the fields
    // above.
    saveButton.Location = new Point(statusCombo.Right-(saveButton.Width*2+15), statusLabel.Bottom+15);
    saveButton.Click += delegate {
      // Only name and username are required; the password and the two combos are not checked.
      Control[] focusables = new Control[] {nameTextBox, userTextBox};
      // The first blank field (after trimming) stops the save, shows a warning naming it, and gets
      // focus.
      foreach (Control focusable in focusables)
        if (focusable.Text.Trim() == "") {
          MessageBox.Show(Locale.FormatString("XFieldCannotBeBlank", focusable.Name),
                          "Test Taker Engine", MessageBoxButtons.OK,
                          MessageBoxIcon.Warning);
          focusable.Select();
          return;
        }
      // Values are copied into the User before the duplicate check below, so when that check fails
      // the object already holds the edited values while the dialog stays open.
      user.Name = nameTextBox.Text.Trim();
      user.Username = userTextBox.Text.Trim();
      // Text equal to the placeholder means the user did not touch the field, so the stored hash
      // stays; any other text is hashed with Crypto.Hash64 and stored.
      if (passTextBox.Text != magicPass) {
        user.Password = Crypto.Hash64(passTextBox.Text);
      }
      user.IsAdmin = (isAdminCombo.SelectedIndex == 0);
      user.Status = (statusCombo.SelectedIndex == 0);

      // Host.Exists is consulted only when Id is 0; on a hit the warning names the username and
      // its text is selected so it can be retyped.
      if (user.Id==0 && Host.Exists(user)) {
        MessageBox.Show(Locale.FormatString("XUserAlreadyExists", user.Username),
                        "Test Taker Engine", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
        userTextBox.Select();
        userTextBox.SelectAll();
        return;
      }

      // Setting DialogResult is what ends a modal ShowDialog; every failed check above returns
      // before this line, keeping the dialog open.
      DialogResult = DialogResult.OK;
    };

    cancelButton.Text = Locale.GetString("Cancel");
    cancelButton.Size = saveButton.Size;
    cancelButton.Location = new Point(saveButton.Right+15, saveButton.Top);

    // Enter clicks Save and Escape clicks Cancel.
    AcceptButton = saveButton;
    CancelButton = cancelButton;
    // Height is fitted to the buttons plus a 15-pixel margin; the width set earlier is kept.
    ClientSize = new Size(ClientSize.Width, saveButton.Bottom+15);
    Controls.AddRange(new Control[] {nameLabel, nameTextBox, userLabel, userTextBox,
    passLabel, passTextBox, isAdminLabel, isAdminCombo, statusLabel, statusCombo,
    saveButton, cancelButton});
  }

  private void makeTest() {
    Test test = (Test) this.Object;

    var nameLabel = new Label();
    var nameTextBox = new TextBox();
    var infoLabel = new Label();
    var infoTextBox = new TextBox();
    var sizeLabel = new Label();
    var sizeNumUD = new NumericUpDown();
    var markLabel = new Label();
    var markNumUD = new NumericUpDown();
    var durationLabel = new Label();
    var durationNumUD = new NumericUpDown();
    var randLabel = new Label();
    var randCombo = new ComboBox();
    var percentLabel = new Label();
    var percentCombo = new ComboBox();
    var statusLabel = new Label();
    var statusCombo = new ComboBox();
    var saveButton = new Button();
    var cancelButton = new Button();
    // Only the width is fixed here; the height is set at the end from the Save button's bottom.
    Width = 580;

    nameLabel.TextAlign = ContentAlignment.MiddleLeft;
    nameLabel.Size = new Size(120, 22);
    nameLabel.Location = new Point(15, 15);

    nameTextBox.Name = Locale.GetString("Name");
    nameTextBox.Text = test.Name;
    nameTextBox.Size = new Size(ClientSize.Width-(nameLabel.Width+30), nameLabel.Height);
    nameTextBox.Location = new Point(nameLabel.Right, nameLabel.Top);
    // Each caption is taken from its control's Name after Name is set, so the label and the
    // blank-field warning show the same localized string.
    nameLabel.Text = nameTextBox.Name+":";

    infoLabel.Size = nameLabel.Size;
    infoLabel.Location = new Point(nameLabel.Left, nameLabel.Bottom+10);

    infoTextBox.Name = Locale.GetString("Description");
    infoTextBox.Multiline = true;
    infoTextBox.AcceptsReturn = true;
    infoTextBox.ScrollBars = ScrollBars.Both;
    infoTextBox.Text = test.Info;
    infoTextBox.Size = new Size(nameTextBox.Width, 144);
    infoTextBox.Location = new Point(infoLabel.Right, infoLabel.Top);
    infoLabel.Text = infoTextBox.Name+":";
    // The description label has no MiddleLeft alignment like the others and is moved 2 pixels
    // below the top of the multiline box.
    infoLabel.Top += 2;


    sizeLabel.TextAlign = nameLabel.TextAlign;
    sizeLabel.Size = nameLabel.Size;
    sizeLabel.Location = new Point(nameLabel.Left, infoTextBox.Bottom+10);

    sizeNumUD.Name = Locale.GetString("Size");
    // Maximum is raised before Value and Minimum set after it; with the default 0 to 100 range a
    // stored size of 250 would be rejected, and a stored 0 is lifted to 1 when Minimum becomes 1,
    // so it is saved as 1.
    sizeNumUD.Maximum = int.MaxValue;
    sizeNumUD.Value = test.Size;
    sizeNumUD.Minimum = 1;
    sizeNumUD.Size = new Size(infoTextBox.Width, sizeLabel.Height);
    sizeNumUD.Location = new Point(sizeLabel.Right, sizeLabel.Top);
    sizeLabel.Text = sizeNumUD.Name+":";


    markLabel.TextAlign = sizeLabel.TextAlign;
    markLabel.Size = sizeLabel.Size;
    markLabel.Location = new Point(sizeLabel.Left, sizeLabel.Bottom+10);

    markNumUD.Name = Locale.GetString("MarkPerStem");
    markNumUD.Maximum = int.MaxValue;
    markNumUD.Value = test.MarkPerStem;
    markNumUD.Minimum = 1;
    markNumUD.Size = sizeNumUD.Size;
    markNumUD.Location = new Point(markLabel.Right, markLabel.Top);
    markLabel.Text = markNumUD.Name+":";


    durationLabel.TextAlign = sizeLabel.TextAlign;
    durationLabel.Size = sizeLabel.Size;
    durationLabel.Location = new Point(sizeLabel.Left, markLabel.Bottom+10);

    durationNumUD.Name = Locale.GetString("Duration");
    durationNumUD.Maximum = int.MaxValue;
    durationNumUD.Value = test.Duration;
    durationNumUD.Minimum = 1;
    durationNumUD.Size = sizeNumUD.Size;
    durationNumUD.Location = new Point(durationLabel.Right, durationLabel.Top);
    durationLabel.Text = durationNumUD.Name+":";


    randLabel.TextAlign = nameLabel.TextAlign;
    randLabel.Size = nameLabel.Size;
    randLabel.Location = new Point(sizeLabel.Left, durationLabel.Bottom+10);

    randCombo.Name = Locale.GetString("Random");
    randCombo.DropDownStyle = ComboBoxStyle.DropDownList;
    randCombo.Size = new Size(sizeNumUD.Width, randLabel.Height);
    randCombo.Location = new Point(randLabel.Right, randLabel.Top);
    randCombo.Items.AddRange(new object[] {Locale.GetString("Yes"),
                                           Locale.GetString("No")});
    randCombo.SelectedIndex = test.Randomize ? 0 : 1;
    randLabel.Text = randCombo.Name+":";


    percentLabel.TextAlign = randLabel.TextAlign;
    percentLabel.Size = randLabel.Size;
    percentLabel.Location = new Point(randLabel.Left, randLabel.Bottom+10);

    percentCombo.Name = Locale.GetString("Percentage");
    percentCombo.DropDownStyle = ComboBoxStyle.DropDownList;
    percentCombo.Size = randCombo.Size;
    percentCombo.Location = new Point(percentLabel.Right,
                                      percentLabel.Top);
    percentCombo.Items.AddRange(new object[] {Locale.GetString("Yes"),
                                              Locale.GetString("No")});
    percentCombo.SelectedIndex = test.InPercentage ? 0 : 1;
    percentLabel.Text = percentCombo.Name+":";


    statusLabel.TextAlign = randLabel.TextAlign;
    statusLabel.Size = randLabel.Size;
    statusLabel.Location = new Point(randLabel.Left, percentLabel.Bottom+10);

    statusCombo.Name = Locale.GetString("Status");
    statusCombo.DropDownStyle = ComboBoxStyle.DropDownList;
    statusCombo.Size = randCombo.Size;
    statusCombo.Location = new Point(statusLabel.Right, statusLabel.Top);
    statusCombo.Items.AddRange(new object[] {Locale.GetString("Enabled"),
                                             Locale.GetString("Disabled")});
    statusCombo.SelectedIndex = (test.Status ? 0 : 1);
    statusLabel.Text = statusCombo.Name+":";



    saveButton.Text = Locale.GetString("Save");
    saveButton.Size = new Size(90, 26);
    // Save covers statusCombo.Right-190 to -100 and Cancel, 10 pixels later, ends at
    // statusCombo.Right.
    saveButton.Location = new Point(statusCombo.Right-(saveButton.Width*2+10),
                                    statusLabel.Bottom+15);
    saveButton.Click += delegate {
      // Only the name is required; the description may be saved empty.
      if (nameTextBox.Text.Trim() == "") {
        MessageBox.Show(Locale.FormatString("XFieldCannotBeBlank", nameTextBox.Name),
                        "Test Taker Engine", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
        nameTextBox.Select();
        return;
      }

      test.Name = nameTextBox.Text.Trim();
      test.Info = infoTextBox.Text.Trim();
      // The spin boxes hold decimals between 1 and int.MaxValue, so the casts to long keep the
      // exact whole value.
      test.Size = (long) sizeNumUD.Value;
      test.MarkPerStem = (long) markNumUD.Value;
      test.Duration = (long) durationNumUD.Value;
      test.Randomize = randCombo.SelectedIndex == 0;
      test.InPercentage = percentCombo.SelectedIndex == 0;
      test.Status = (statusCombo.SelectedIndex == 0);
      
      // Same duplicate rule as for users: only a Test with Id 0 is checked, and its name is
      // selected on a hit.
      if (test.Id==0 && Host.Exists(test)) {
        MessageBox.Show(Locale.FormatString("XTestAlreadyExists", test.Name),
                        "Test Taker Engine", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
        nameTextBox.Select();
        nameTextBox.SelectAll();
        return;
      }
      
      DialogResult = DialogResult.OK;
    };

    cancelButton.Text = Locale.GetString("Cancel");
    cancelButton.Size = saveButton.Size;
    cancelButton.Location = new Point(saveButton.Right+10, saveButton.Top);

    AcceptButton = saveButton;
    CancelButton = cancelButton;
    ClientSize = new Size(ClientSize.Width, saveButton.Bottom+15);
    Controls.AddRange(new Control[] {nameLabel, nameTextBox, infoLabel, infoTextBox,
    sizeLabel, sizeNumUD, markLabel, markNumUD, durationLabel, durationNumUD, randLabel, randCombo,
    percentLabel, percentCombo, statusLabel, statusCombo, saveButton, cancelButton});
  }

  private void makeStem() {
    Stem stem = (Stem) this.Object;

    Label indexLabel=null;
    NumericUpDown indexNumUD=null;
    Label questLabel=null;
    TextBox questTextBox=null;
    // A stem always has exactly four option rows, matching Option1 to Option4 and the answer range
    // 1 to 4.
    Label[] optLabels=new Label[4];
    TextBox[] optTextBoxes=new TextBox[4];
    Label answerLabel=null;
    NumericUpDown answerNumericUpDown=null;
    Label statusLabel=null;
    ComboBox statusCombo=null;
    Width = 500;

    indexLabel = new Label {TextAlign = ContentAlignment.MiddleLeft,
                            Size = new Size(100, 22), Location = new Point(15, 15)};
    // Same order as the test spin boxes: Maximum before Value, Minimum after, so large indexes are
    // accepted and a stored 0 becomes 1.
    indexNumUD = new NumericUpDown {Name = Locale.GetString("Index"),
                                    Maximum = int.MaxValue,
                                    Value = stem.Index, Minimum = 1,
                                    Size = new Size(ClientSize.Width-(indexLabel.Width+30), 10),
                                    Location = new Point(indexLabel.Right, indexLabel.Top)};
    indexLabel.Text = indexNumUD.Name+":";


    questLabel = new Label {Size = indexLabel.Size,
                            Location = new Point(indexLabel.Left,
                                                 indexLabel.Bottom+10)};
    questTextBox = new TextBox {Name = Locale.GetString("Question"),
                                AcceptsReturn = true,
                                Multiline = true,
                                ScrollBars = ScrollBars.Both,
                                Text = stem.Question,
                                Size = new Size(indexNumUD.Width, 100),
                                Location = new Point(questLabel.Right,
                                                     questLabel.Top)};
    questLabel.Text = questTextBox.Name+":";
    // Like the description label, the question label is shifted 2 pixels down beside the multiline
    // box.
    questLabel.Top += 2;


    for (int i=0; i<optLabels.Length; i++) {
      // The first option label sits 10 pixels below the question box, each later one 10 pixels
      // below the previous label.
      optLabels[i] = new Label {TextAlign = indexLabel.TextAlign,
                                Size = indexLabel.Size,
                                Location = new Point(indexLabel.Left,
                                                     (i==0 ? questTextBox.Bottom : optLabels[i-1].Bottom)+10)};
      // Resource keys run "Option1" to "Option4", and the text comes from the matching stem
      // property by index.
      optTextBoxes[i] = new TextBox {Name = Locale.GetString("Option"+(i+1)),
                                     Text = (i==0 ? stem.Option1 : (i==1 ? stem.Option2 : (i==2 ? stem.Option3 : stem.Option4))),
                                     Size = indexNumUD.Size,
                                     Location = new Point(optLabels[i].Right, optLabels[i].Top)};
      optLabels[i].Text = optTextBoxes[i].Name+":";
    }


    answerLabel = new Label {TextAlign = indexLabel.TextAlign,
                             Size = indexLabel.Size,
                             Location = new Point(indexLabel.Left,
                                                  optLabels[3].Bottom+10)};
    // Here Value is set before both limits, so it is checked against the default 0 to 100 range;
    // then Minimum 1 lifts a 0 to 1 and Maximum 4 lowers, say, 7 to 4.
    answerNumericUpDown = new NumericUpDown {Name = Locale.GetString("Answer"),
                                             Value = stem.Answer,
                                             Minimum = 1, Maximum = 4,
                                             Size = indexNumUD.Size,
                                             Location = new Point(answerLabel.Right, answerLabel.Top)};
    answerLabel.Text = answerNumericUpDown.Name+":";

    statusLabel = new Label {TextAlign = indexLabel.TextAlign,
                             Size = indexLabel.Size,
                             Location = new Point(indexLabel.Left,
                                                  answerLabel.Bottom+10)};
    statusCombo = new ComboBox {Name = Locale.GetString("Status"),
                                DropDownStyle = ComboBoxStyle.DropDownList,
                                Size = questTextBox.Size,
                                Location = new Point(statusLabel.Right,
                                                     statusLabel.Top)};
    statusCombo.Items.AddRange(new object[] {Locale.GetString("Enabled"),
                                             Locale.GetString("Disabled")});
    statusCombo.SelectedIndex = stem.Status ? 0 : 1;
    statusLabel.Text = statusCombo.Name+":";


    var saveButton = new Button {Text = Locale.GetString("Save"),
                                 Size = new Size(90, 26),
                                 Location = new Point(statusCombo.Right-190,
                                                      statusLabel.Bottom+15)};
    saveButton.Click += delegate {
      // The loop runs five times: i=0 checks the question and i=1 to 4 check optTextBoxes[i-1], so
      // all four options and the question are required.
      for (int i=0; i<=optTextBoxes.Length; i++) {
        var ctlToFocus = (i==0 ? questTextBox : optTextBoxes[i-1]);
        if (ctlToFocus.Text.Trim() == "") {
          MessageBox.Show(Locale.FormatString("XFieldCannotBeBlank", ctlToFocus.Name),
                          "Test Taker Engine", MessageBoxButtons.OK,
                          MessageBoxIcon.Warning);
          ctlToFocus.Select();
          return;
        }
      }

      // Stems get no duplicate check; every validated save copies the values and returns OK.
      stem.Index = (long) indexNumUD.Value;
      stem.Question = questTextBox.Text.Trim();
      stem.Option1 = optTextBoxes[0].Text.Trim();
      stem.Option2 = optTextBoxes[1].Text.Trim();
      stem.Option3 = optTextBoxes[2].Text.Trim();
      stem.Option4 = optTextBoxes[3].Text.Trim();
      stem.Answer = (long) answerNumericUpDown.Value;
      stem.Status = (statusCombo.SelectedIndex == 0);

      DialogResult = DialogResult.OK;
    };
    var cancelButton = new Button {Text = Locale.GetString("Cancel"),
                                   Size = saveButton.Size,
                                   Location = new Point(saveButton.Right + 10,
                                                        saveButton.Top)};

    AcceptButton = saveButton;
    CancelButton = cancelButton;
    ClientSize = new Size(ClientSize.Width, saveButton.Bottom+15);
    // Controls are added in three groups because the option labels and boxes are kept in arrays.
    Controls.AddRange(new Control[] {indexLabel, indexNumUD,
                                     questLabel, questTextBox});
    Controls.AddRange(optLabels);
    Controls.AddRange(optTextBoxes);
    Controls.AddRange(new Control[] {answerLabel, answerNumericUpDown,
                                     statusLabel, statusCombo,
                                     saveButton, cancelButton});
  }

  private void makePrompt() {
    Width = 360;

    var passLabel = new Label {Text = Locale.GetString("Password")+":",
                               TextAlign = ContentAlignment.MiddleLeft,
                               Size = new Size(100, 22),
                               Location = new Point(15, 15)};
    // The box has no Name, since no blank-field warning uses it.
    var passTextBox = new TextBox {Size = new Size(ClientSize.Width-(passLabel.Width+30), passLabel.Height),
                                   Location = new Point(passLabel.Right, passLabel.Top),
                                   UseSystemPasswordChar = true};
    // The confirm button reuses the "Save" caption; it spans passTextBox.Right-190 to -100, with
    // Cancel ending at the box's right edge.
    var okButton = new Button {Text = Locale.GetString("Save"),
                               Size = new Size(90, 26),
                               Location = new Point(passTextBox.Right-190,
                                                    passLabel.Bottom+15)};
    okButton.Click += delegate {
      // Object is replaced by the raw entered text, neither trimmed nor hashed, and an empty entry
      // is accepted; the caller reads it after OK.
      Object = passTextBox.Text;
      DialogResult = DialogResult.OK;
    };
    var cancelButton = new Button {Text = Locale.GetString("Cancel"),
                                   Size = okButton.Size,
                                   Location = new Point(okButton.Right + 10,
                                                        okButton.Top)};

    AcceptButton = okButton;
    CancelButton = cancelButton;
    ClientSize = new Size(ClientSize.Width, okButton.Bottom+15);
    Controls.AddRange(new Control[] {passLabel, passTextBox, okButton, cancelButton});
  }
  private void makePort() {
    // All locals are declared up front so the event delegates below can capture okButton and
    // fileTextBox, which are assigned only after the handlers that use them.
    Label itemLabel=null;
    Label fileLabel=null;
    ComboBox itemCombo=null;
    TextBox fileTextBox=null;
    Button fileButton=null;
    Button okButton=null;
    Button cancelButton=null;
    Width = 400;


    itemLabel = new Label {Text = Locale.GetString("Category")+":",
                           TextAlign = ContentAlignment.MiddleLeft,
                           Size = new Size(100, 22),
                           Location = new Point(15, 15)};
    itemCombo = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList,
                              Size = new Size(ClientSize.Width-(itemLabel.Width+30), itemLabel.Height),
                              Location = new Point(itemLabel.Right,
                                                   itemLabel.Top)};
    // Each item is a nearly empty model object carrying only a localized caption, so the item
    // later placed in Object tells the caller by its type which category was chosen.
    itemCombo.Items.AddRange(new object[] {new User {Name = Locale.GetString("Users")},
    new Test {Name = Locale.GetString("Tests")}, new Stem {Question = Locale.GetString("Stems")},
    new Score {User = Locale.GetString("Scores")}});
    // OK needs both a category and a file: this handler checks the file when the category changes,
    // and the file button's handler checks the category when a file is picked.
    itemCombo.SelectedIndexChanged += delegate {
      okButton.Enabled = (fileTextBox.Text != "");
    };
    fileLabel = new Label {Text = Locale.GetString("FileName")+":",
                           TextAlign = itemLabel.TextAlign,
                           Size = itemLabel.Size,
                           Location = new Point(itemLabel.Left,
                                                itemLabel.Bottom+10)};
    // The ".." button is 20 pixels wide and sits at the right end of the combo's column.
    fileButton = new Button {Text = "..", Size = new Size(20, fileLabel.Height),
                             Location = new Point(itemCombo.Right-20, fileLabel.Top)};
    fileButton.Click += delegate {
      FileDialog fileDlg=null;
      // Object is still the bool here, since it is replaced only on OK: true shows an
      // OpenFileDialog, false a SaveFileDialog.
      if ((bool) this.Object) {
        fileDlg = new OpenFileDialog();
      }
      else {
        fileDlg = new SaveFileDialog();
      }
      if (fileDlg.ShowDialog(this) == DialogResult.OK) {
        fileTextBox.Text = fileDlg.FileName;
        okButton.Enabled = (itemCombo.SelectedIndex >= 0);
      }
      // The dialog is disposed whether or not a file was chosen.
      fileDlg.Dispose();
    };
    // The path box is read-only, spans from the label to 5 pixels before the button, and clicking
    // it opens the same file dialog.
    fileTextBox = new TextBox {ReadOnly = true,
                               Size = new Size(fileButton.Left-fileLabel.Right-5,
                                               fileLabel.Height),
                               Location = new Point(fileLabel.Right, fileLabel.Top)};
    fileTextBox.Click += delegate {
      fileButton.PerformClick();
    };


    // The caption copies the form's own Text as it stands when the layout is built, and the button
    // starts disabled until both selections exist.
    okButton = new Button {Text = Text, Enabled = false,
                           Size = new Size(90, 26),
                           Location = new Point(fileButton.Right-190,
                                                fileLabel.Bottom+15)};
    okButton.Click += delegate {
      // The result is returned through two members: Object becomes the selected category item and
      // the form's Name carries the chosen file path.
      Object = itemCombo.SelectedItem;
      this.Name = fileTextBox.Text;
      DialogResult = DialogResult.OK;
    };
    cancelButton = new Button {Text = Locale.GetString("Cancel"),
                               Size = okButton.Size,
                               Location = new Point(okButton.Right + 10,
                                                    okButton.Top)};

    AcceptButton = okButton;
    CancelButton = cancelButton;
    ClientSize = new Size(ClientSize.Width, okButton.Bottom+15);
    Controls.AddRange(new Control[] {itemLabel, itemCombo, fileLabel,
                                     fileTextBox, fileButton, okButton,
                                     cancelButton});
  }
}
