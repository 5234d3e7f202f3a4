/*
 * Points Host at TestMaker.db beside the executable, then runs a login window and, only if login
 * left a user in User, runs the admin window for admins or the test window otherwise. User and
 * Locale are static state shared with the forms.
 */
using Weldalia.TestMaker;
using Weldalia.Utils;
using System;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

public static class Program
{
    static User user;
    public static User User { get { return user; } set { user = value; } }

    static string locale = "en";
    public static string Locale { get { return locale; } set { locale = value; } }

    [STAThread]
    static void Main()
    {
        Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestMaker.db"));

        Application.EnableVisualStyles();
        Application.Run(new LoginForm());

        if (user != null) Application.Run(user.IsAdmin ? (Form)new AdminForm() : new TestForm());
    }

    public static void Open(string dataSource)
    {
        Host.DataSource = dataSource;
        // An existing file is used as it is; only a new one gets the embedded schema and the first
        // administrator account.
        if (File.Exists(dataSource)) return;

        using (StreamReader reader = new StreamReader(typeof(Program).Assembly.GetManifestResourceStream("Schema.sql")))
        using (SQLiteCommand command = new SQLiteCommand(reader.ReadToEnd(), Host.SQLiteConnection))
            command.ExecuteNonQuery();

        Host.CreateUser(new User(0, "Administrator", "admin", Crypto.Hash64("admin"), true, UserFlag.Admin));
    }
}
