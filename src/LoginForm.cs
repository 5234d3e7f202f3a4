/*
 * Shows a login dialog with user name, password and language fields. OK hashes the password with
 * Crypto.Hash64 and asks Host.Login for a user. The form closes only when a user comes back with
 * Status true; that user stays in Program.User. A failed or disabled login shows a warning, leaves
 * Program.User null, and keeps the form open. Changing the language sets Program.Locale and reruns
 * _Load, which redraws every caption in the new language.
 */
using Weldalia.TestMaker;
using Weldalia.Utils;
using Weldalia.Utils.Resources;
using System;
using System.Drawing;
using System.Windows.Forms;

public class LoginForm : Form
{
    Label userLabel = new Label(), passLabel = new Label(), langLabel = new Label();
    TextBox userTextBox = new TextBox(), passTextBox = new TextBox();
    ComboBox langComboBox = new ComboBox();
    Button okButton = new Button(), cancelButton = new Button();

    public LoginForm()
    {
        Initialize();
    }

    void Initialize()
    {
        SuspendLayout();

        Icon = Global.GetIcon("Icon.Main");
        BackgroundImage = Global.GetImage("Image.Login");
        BackgroundImageLayout = ImageLayout.None;

        // Height 0 is temporary; the final height is set below from the OK button's bottom.
        ClientSize = new Size(400, 0);
        Font = SystemFonts.MessageBoxFont;
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MinimizeBox = false;
        MaximizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;

        Load += _Load;

        userLabel.Bounds = new Rectangle(15, 95, 120, 22);
        userLabel.TextAlign = ContentAlignment.MiddleLeft;

        userTextBox.Location = new Point(userLabel.Right, userLabel.Top);
        // Width 400 - (15 * 2 + 120) = 250, so the box ends 15 pixels from the right edge.
        userTextBox.Size = new Size(ClientSize.Width - (userLabel.Left * 2 + userLabel.Width), userLabel.Height);

        passLabel.Location = new Point(userLabel.Left, userLabel.Bottom + 10);
        passLabel.Size = userLabel.Size;
        passLabel.TextAlign = userLabel.TextAlign;

        passTextBox.Location = new Point(userTextBox.Left, passLabel.Top);
        passTextBox.Size = userTextBox.Size;
        passTextBox.UseSystemPasswordChar = true;

        langLabel.Location = new Point(passLabel.Left, passLabel.Bottom + 10);
        langLabel.Size = passLabel.Size;
        langLabel.TextAlign = passLabel.TextAlign;

        langComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        langComboBox.Location = new Point(passTextBox.Left, langLabel.Top);
        langComboBox.Size = passTextBox.Size;
        langComboBox.Items.AddRange(new string[] { "English", "Español", "Français" });
        // Indices 0, 1 and 2 map to en, es and fr. _Load then re-reads every caption in the new
        // locale.
        langComboBox.SelectedIndexChanged += (s, e) => { Program.Locale = langComboBox.SelectedIndex == 0 ? "en" : langComboBox.SelectedIndex == 1 ? "es" : "fr"; _Load(this, EventArgs.Empty); };
        // Any locale other than en or fr selects index 1. Setting the index fires the handler
        // above, so an unknown locale becomes "es".
        langComboBox.SelectedIndex = Program.Locale == "en" ? 0 : Program.Locale == "fr" ? 2 : 1;

        okButton.Size = new Size(90, 26);
        // Placed so OK, a 10-pixel gap and Cancel end at the combo box's right edge: x = right -
        // (90 * 2 + 10).
        okButton.Location = new Point(langComboBox.Right - (okButton.Width * 2 + 10), langLabel.Bottom + 15);
        okButton.Click += (s, e) =>
        {
            // Disabled during the attempt to block repeat clicks. The catch does not rethrow, so
            // the button is re-enabled after errors too.
            okButton.Enabled = false;
            try
            {
                // userTextBox.Name holds the localized "Username" caption, set in _Load, and
                // serves as the field name in this warning.
                if (userTextBox.Text.Trim() == "") MessageBox.Show(Locale.FormatString
                    ("XFieldCannotBeBlank", userTextBox.Name), "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                {
                    // The user name is trimmed but the password is hashed exactly as typed.
                    Program.User = Host.Login(userTextBox.Text.Trim(), Crypto.Hash64(passTextBox.Text));
                    if (Program.User == null) MessageBox.Show(Locale.GetString("InvalidLogin"),
                        "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else if (!Program.User.Status)
                    {
                        // A disabled account is cleared from Program.User, so it never counts as
                        // logged in.
                        Program.User = null;
                        MessageBox.Show(Locale.GetString("DisabledLogin"),
                            "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else Close();
                }

                // After a failed attempt, focus returns to the user name with its text selected
                // for retyping.
                userTextBox.Select();
                userTextBox.SelectAll();
            }
            catch (Exception ex) { MessageBox.Show("ERROR: " + ex.Message, "Test Taker Engine", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            okButton.Enabled = true;
        };

        cancelButton.Size = okButton.Size;
        cancelButton.Location = new Point(okButton.Right + 10, okButton.Top);
        cancelButton.Click += (s, e) => { Close(); };

        AcceptButton = okButton;
        CancelButton = cancelButton;

        // The final height puts a 15-pixel margin under the buttons.
        ClientSize = new Size(ClientSize.Width, okButton.Bottom + 15);

        Controls.AddRange(new Control[] 
            { userLabel, userTextBox, passLabel, passTextBox, langLabel, langComboBox, okButton, cancelButton });

        ResumeLayout(false);
        PerformLayout();
    }

    void _Load(object s, EventArgs e)
    {
        Text = Locale.FormatString("ConnectToX", "Test Taker Engine");

        userTextBox.Name = Locale.GetString("Username");
        userLabel.Text = userTextBox.Name + ":";
        passLabel.Text = Locale.GetString("Password") + ":";
        langLabel.Text = Locale.GetString("Language") + ":";

        okButton.Text = Locale.GetString("Login");
        cancelButton.Text = Locale.GetString("Cancel");
    }
}
