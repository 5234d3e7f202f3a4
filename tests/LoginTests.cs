/*
 * Checks the login window: a right password sets Program.User and hides the window, wrong or blank
 * input shows its message and sets no user, the language list relabels this window and later ones,
 * and every resource key has Spanish and French text.
 */
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Weldalia.TestMaker;
using Weldalia.Utils.Resources;
using Xunit;

public class LoginTests : UiTest
{
    [Fact]
    public void AdminLogsInWithTheFirstPasswordAndTheWindowCloses()
    {
        // Cleared first, so only this login can make the assert pass.
        Program.User = null;
        using (LoginForm form = Ui.Show(new LoginForm()))
        {
            Ui.Field<TextBox>(form, "userTextBox").Text = "admin";
            Ui.Field<TextBox>(form, "passTextBox").Text = "admin";
            // An empty list means no message box opened.
            Assert.Empty(Ui.Run(() => Ui.Click(form, "okButton")));
            Assert.True(Program.User.IsAdmin);
            Assert.False(form.Visible);
        }
    }

    [Fact]
    public void WrongPasswordAndBlankUsernameEachGiveTheirMessage()
    {
        Assert.Equal(new[] { "Invalid username or password." }, Ui.Login("admin", "nope", DialogResult.OK));
        Assert.Null(Program.User);
        Assert.Equal(new[] { "The field Username cannot be blank." }, Ui.Login(" ", "admin", DialogResult.OK));
        Assert.Null(Program.User);
    }

    [Fact]
    public void ChosenLanguageRelabelsTheLoginWindowAndTheWindowsAfterIt()
    {
        // The chosen language lives in the static Program.Locale, so the finally block puts back
        // en for the tests after this one.
        try
        {
            using (LoginForm form = Ui.Show(new LoginForm()))
            {
                ComboBox languages = Ui.Field<ComboBox>(form, "langComboBox");
                Assert.Equal(0, languages.SelectedIndex);
                languages.SelectedIndex = 1;
                Assert.Equal("Contraseña:", Ui.Field<Label>(form, "passLabel").Text);
                languages.SelectedIndex = 2;
                Assert.Equal("Mot de passe:", Ui.Field<Label>(form, "passLabel").Text);
            }
            // A new login window starts on the language last chosen.
            using (LoginForm form = Ui.Show(new LoginForm()))
                Assert.Equal(2, Ui.Field<ComboBox>(form, "langComboBox").SelectedIndex);
            using (AdminForm admin = Ui.Show(new AdminForm()))
                Assert.Equal("Utilisateurs", Ui.Field<TabPage[]>(admin, "tabPages")[1].Text);
            // Formatting runs in the French culture that is still chosen.
            Assert.Equal("Le champ Nom ne peut pas être vide.", Locale.FormatString("XFieldCannotBeBlank", "Nom"));
        }
        finally { Program.Locale = "en"; }
    }

    [Fact]
    public void EveryStringStandsInAllThreeLanguages()
    {
        var manager = new ResourceManager(typeof(Locale).FullName, typeof(Locale).Assembly);
        // Keys come from the invariant resources, which include the Score flag text used as a key;
        // each key must have a non-empty value in es and fr.
        string[] keys = manager.GetResourceSet(CultureInfo.InvariantCulture, true, false)
            .Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key).ToArray();
        Assert.Contains("Option4", keys);
        Assert.Contains(new Score { Flags = ScoreFlag.TimedUp }.FlagText, keys);
        foreach (string culture in new[] { "es", "fr" })
        {
            ResourceSet set = manager.GetResourceSet(new CultureInfo(culture), true, false);
            Assert.Empty(keys.Where(k => string.IsNullOrEmpty(set.GetString(k))));
        }
    }
}
