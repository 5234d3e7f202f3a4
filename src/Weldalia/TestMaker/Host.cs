/*
 * Keeps one lazily opened SQLite connection and offers static read, insert, update and delete
 * operations for the User, Test, Stem and Score tables. DataSource must be set before
 * SQLiteConnection is first read, because the connection string is built once from it and that
 * single open connection is then shared by all the query methods. Each operation makes its own
 * command on the shared connection, binds values as parameters and maps result rows by column
 * position into entity objects. The reader and command are released in a finally block through the
 * null-tolerant Destroy overloads. The read methods return arrays, which are empty when no row
 * matches.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using Weldalia;

namespace Weldalia.TestMaker
{
	public static class Host
	{
		/// <summary>
		/// Appended after "Data Source=" when the connection is first created; changing it later
		/// does not affect a connection that is already open.
		/// </summary>
		private static string dataSource;
		public static string DataSource { get { return dataSource; } set { dataSource = value; } }
		
		private static SQLiteConnection sqliteConnection;
		public static SQLiteConnection SQLiteConnection
		{
			get
			{
				// The connection is created and opened on first access only, and every later call
				// reuses it; no code in this class closes it.
				if (sqliteConnection == null)
				{
					sqliteConnection = new SQLiteConnection("Data Source=" + dataSource);
					sqliteConnection.Open();
				}
				return sqliteConnection;
			}
		}
		
		/// <summary>
		/// Passing 0 makes GetUser and GetTest leave out their WHERE clause, so these properties
		/// return every row and run a new query on each read.
		/// </summary>
		public static User[] Users { get { return GetUser(0); } }
		public static Test[] Tests { get { return GetTest(0); } }
		
		/// <summary>
		/// Both helpers skip null, so a finally block can call them even when an earlier step threw
		/// before the command or reader was assigned.
		/// </summary>
		public static void Destroy(SQLiteCommand sqliteCommand)
		{
			if (sqliteCommand != null) sqliteCommand.Dispose();
		}
		
		public static void Destroy(SQLiteDataReader sqliteDataReader)
		{
			if (sqliteDataReader != null) sqliteDataReader.Close();
		}
		
		/// <summary>
		/// Returns the user whose stored Username and Password both equal the arguments, or null
		/// when no row matches. The returned object takes its username and password from the
		/// arguments, not from the row, and SingleRow asks the reader for the first matching row
		/// only.
		/// </summary>
		public static User Login(string username, string password)
		{
			SQLiteCommand sqlCommand = null;
			SQLiteDataReader sqlDataReader = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				sqlCommand.CommandText = "SELECT [Id], [Name], [Status], [Flags] FROM [User] WHERE [Username] = @Username AND [Password] = @Password";
				sqlCommand.Parameters.Add("@Username", DbType.String).Value = username;
				sqlCommand.Parameters.Add("@Password", DbType.String).Value = password;
				
				sqlDataReader = sqlCommand.ExecuteReader(CommandBehavior.SingleRow);
				
				// Columns are read by position: Id, Name, then the caller's username and password,
				// then Status as a boolean and Flags, in the order the User constructor expects.
				if (sqlDataReader.Read()) return new User(sqlDataReader.GetInt64(0), sqlDataReader.GetString(1), username, password, sqlDataReader.GetBoolean(2), sqlDataReader.GetInt64(3));
			}
			finally
			{
				Destroy(sqlDataReader);
				Destroy(sqlCommand);
			}
			
			return null;
		}
		
		/// <summary>
		/// Matches on Username only, so any other user that shares the username also counts as
		/// existing.
		/// </summary>
		public static bool Exists(User user)
		{
			return Exists("User", "Username", user.Username);
		}
		
		/// <summary>
		/// Matches on Name only; two different tests with the same name are treated as the same.
		/// </summary>
		public static bool Exists(Test test)
		{
			return Exists("Test", "Name", test.Name);
		}
		
		public static bool Exists(string table, string field, string value)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				sqlCommand.CommandText = string.Format("SELECT 1 FROM [{0}] WHERE [{1}] = @Value", table, field);
				sqlCommand.Parameters.Add("@Value", DbType.String).Value = value;
				
				return sqlCommand.ExecuteScalar() != null;
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// An id of 0 or less returns every user; a positive id returns the rows with that Id, or
		/// an empty array when there are none.
		/// </summary>
		public static User[] GetUser(long id)
		{
			SQLiteCommand sqlCommand = null;
			SQLiteDataReader sqlDataReader = null;
			
			ArrayList arrayList = new ArrayList();
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				sqlCommand.CommandText = "SELECT [Id], [Name], [Username], [Password], [Status], [Flags] FROM [User]";
				
				if (id > 0)
				{
					sqlCommand.CommandText += " WHERE [Id] = @Id";
					sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = id;
				}
				
				sqlDataReader = sqlCommand.ExecuteReader();
				// Each row becomes a User built from columns 0 to 5 in SELECT order, so adding or
				// reordering columns in the query means changing these indexes too.
				while (sqlDataReader.Read())
				{
					arrayList.Add(new User(sqlDataReader.GetInt64(0), sqlDataReader.GetString(1), sqlDataReader.GetString(2), sqlDataReader.GetString(3), sqlDataReader.GetBoolean(4), sqlDataReader.GetInt64(5)));
				}
			}
			finally
			{
				Destroy(sqlDataReader);
				Destroy(sqlCommand);
			}
			
			// ArrayList stores objects, so ToArray with the element type is needed to get a typed
			// User array; with no rows the array has length zero.
			return (User[])arrayList.ToArray(typeof(User));
		}
		
		/// <summary>
		/// Follows the GetUser pattern: a positive id filters on Id, otherwise every test is
		/// returned, and columns 0 to 7 feed the Test constructor in order.
		/// </summary>
		public static Test[] GetTest(long id)
		{
			SQLiteCommand sqlCommand = null;
			SQLiteDataReader sqlDataReader = null;
			
			ArrayList arrayList = new ArrayList();
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				sqlCommand.CommandText = "SELECT [Id], [Name], [Info], [Size], [MarkPerStem], [Duration], [Status], [Flags] FROM [Test]";
				
				if (id > 0)
				{
					sqlCommand.CommandText += " WHERE [Id] = @Id";
					sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = id;
				}
				
				sqlDataReader = sqlCommand.ExecuteReader();
				while (sqlDataReader.Read())
				{
					arrayList.Add(new Test(sqlDataReader.GetInt64(0), sqlDataReader.GetString(1), sqlDataReader.GetString(2), sqlDataReader.GetInt64(3), sqlDataReader.GetInt64(4), sqlDataReader.GetInt64(5), sqlDataReader.GetBoolean(6), sqlDataReader.GetInt64(7)));
				}
			}
			finally
			{
				Destroy(sqlDataReader);
				Destroy(sqlCommand);
			}
			
			return (Test[])arrayList.ToArray(typeof(Test));
		}
		
		/// <summary>
		/// A positive testId limits the result to that test's stems; 0 or less returns the stems of
		/// all tests, which is what an unsaved Test with id 0 gets from its Stems property.
		/// </summary>
		public static Stem[] GetStems(long testId)
		{
			SQLiteCommand sqlCommand = null;
			SQLiteDataReader sqlDataReader = null;
			
			ArrayList arrayList = new ArrayList();
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				sqlCommand.CommandText = "SELECT [Id], [TestId], [Index], [Question], [Option1], [Option2], [Option3], [Option4], [Answer], [Status], [Flags] FROM [Stem]";
				
				if (testId > 0)
				{
					sqlCommand.CommandText += " WHERE [TestId] = @TestID";
					sqlCommand.Parameters.Add("@TestID", DbType.Int64).Value = testId;
				}
				
				// Added after the optional WHERE because ORDER BY must come last in the statement;
				// callers receive the stems sorted by Index.
				sqlCommand.CommandText += " ORDER BY [Index] ASC";
				
				sqlDataReader = sqlCommand.ExecuteReader();
				while (sqlDataReader.Read())
				{
					arrayList.Add(new Stem(sqlDataReader.GetInt64(0), sqlDataReader.GetInt64(1), sqlDataReader.GetInt64(2), sqlDataReader.GetString(3), sqlDataReader.GetString(4), sqlDataReader.GetString(5), sqlDataReader.GetString(6), sqlDataReader.GetString(7), sqlDataReader.GetInt64(8), sqlDataReader.GetBoolean(9), sqlDataReader.GetInt64(10)));
				}
			}
			finally
			{
				Destroy(sqlDataReader);
				Destroy(sqlCommand);
			}
			
			return (Stem[])arrayList.ToArray(typeof(Stem));
		}
		
		/// <summary>
		/// Joins each score to its user and test names for display. Unlike the other readers the
		/// TestId filter is always applied, and the inner joins leave out any score whose user or
		/// test row no longer exists. Date is read as a string, so the ORDER BY sorts by text.
		/// </summary>
		public static Score[] GetScores(long testId)
		{
			SQLiteCommand sqlCommand = null;
			SQLiteDataReader sqlDataReader = null;
			
			ArrayList arrayList = new ArrayList();
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				sqlCommand.CommandText = "SELECT s.[Id], [Date], [UserId], [TestId], [Marks], [Total], s.[Flags], u.[Name], t.Name FROM [Score] s INNER JOIN [User] u ON s.UserId = u.Id INNER JOIN [Test] t ON s.TestId = t.Id WHERE [TestId] = @TestID ORDER BY [Date] ASC";
				sqlCommand.Parameters.Add("@TestID", DbType.Int64).Value = testId;
				
				sqlDataReader = sqlCommand.ExecuteReader();
				while (sqlDataReader.Read())
				{
					// Filled through setters rather than the constructor, because the joined User
					// and Test names have no constructor parameters.
					var score = new Score();
					
					score.Id = sqlDataReader.GetInt64(0);
					score.Date = sqlDataReader.GetString(1);
					score.UserId = sqlDataReader.GetInt64(2);
					score.TestId = sqlDataReader.GetInt64(3);
					score.Marks = sqlDataReader.GetInt64(4);
					score.Total = sqlDataReader.GetInt64(5);
					score.Flags = sqlDataReader.GetInt64(6);
					
					score.User = sqlDataReader.GetString(7);
					score.Test = sqlDataReader.GetString(8);
					
					arrayList.Add(score);
				}
			}
			finally
			{
				Destroy(sqlDataReader);
				Destroy(sqlCommand);
			}
			
			return (Score[])arrayList.ToArray(typeof(Score));
		}
		
		/// <summary>
		/// Inserts one score row from separate values; the new row's id is not read back or
		/// returned.
		/// </summary>
		public static void SaveScore(string date, long userId, long testId, long marks, long total, long flags)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "INSERT INTO [Score] ([Date], [UserId], [TestId], [Marks], [Total], [Flags]) VALUES (@Date, @UserId, @TestId, @Marks, @Total, @Flags)";
				
				sqlCommand.Parameters.Add("@Date", DbType.String).Value = date;
				sqlCommand.Parameters.Add("@UserId", DbType.Int64).Value = userId;
				sqlCommand.Parameters.Add("@TestId", DbType.Int64).Value = testId;
				sqlCommand.Parameters.Add("@Marks", DbType.Int64).Value = marks;
				sqlCommand.Parameters.Add("@Total", DbType.Int64).Value = total;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = flags;
				
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		public static void CreateUser(User user)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "INSERT INTO [User] ([Name], [Username], [Password], [Status], [Flags]) VALUES (@Name, @Username, @Password, @Status, @Flags)";
				sqlCommand.Parameters.Add("@Name", DbType.String).Value = user.Name;
				sqlCommand.Parameters.Add("@Username", DbType.String).Value = user.Username;
				sqlCommand.Parameters.Add("@Password", DbType.String).Value = user.Password;
				sqlCommand.Parameters.Add("@Status", DbType.Int64).Value = user.Status;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = user.Flags;
				sqlCommand.ExecuteNonQuery();
				
				sqlCommand.CommandText = "SELECT [Id] FROM [User] WHERE [Username] = @Username";
				user.Id = (long)sqlCommand.ExecuteScalar();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Overwrites every column of the row whose Id equals user.Id; if no row has that Id,
		/// nothing changes and no error is raised.
		/// </summary>
		public static void UpdateUser(User user)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "UPDATE [User] SET [Name] = @Name, [Username] = @Username, [Password] = @Password,[Status] = @Status, [Flags] = @Flags WHERE [Id] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = user.Id;
				sqlCommand.Parameters.Add("@Name", DbType.String).Value = user.Name;
				sqlCommand.Parameters.Add("@Username", DbType.String).Value = user.Username;
				sqlCommand.Parameters.Add("@Password", DbType.String).Value = user.Password;
				sqlCommand.Parameters.Add("@Status", DbType.Int64).Value = user.Status;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = user.Flags;
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		public static void DeleteUser(long id)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "DELETE FROM [User] WHERE [Id] = @Id;DELETE FROM [Score] WHERE [UserId] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = id;
				
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		public static void CreateTest(Test test)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "INSERT INTO [Test] ([Name], [Info], [Size], [MarkPerStem], [Duration], [Status], [Flags]) VALUES (@Name, @Info, @Size, @MarkPerStem, @Duration, @Status, @Flags)";
				sqlCommand.Parameters.Add("@Name", DbType.String).Value = test.Name;
				sqlCommand.Parameters.Add("@Info", DbType.String).Value = test.Info;
				sqlCommand.Parameters.Add("@Size", DbType.Int64).Value = test.Size;
				sqlCommand.Parameters.Add("@MarkPerStem", DbType.Int64).Value = test.MarkPerStem;
				sqlCommand.Parameters.Add("@Duration", DbType.Int64).Value = test.Duration;
				sqlCommand.Parameters.Add("@Status", DbType.Int64).Value = test.Status;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = test.Flags;
				sqlCommand.ExecuteNonQuery();
				
				sqlCommand.CommandText = "SELECT [Id] FROM [Test] WHERE [Name] = @Name";
				test.Id = (long)sqlCommand.ExecuteScalar();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Rewrites every stored column of the test whose Id equals test.Id, including Flags, so
		/// Randomize and InPercentage changes are saved here.
		/// </summary>
		public static void UpdateTest(Test test)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "UPDATE [Test] SET [Name] = @Name, [Info] = @Info, [Size] = @Size, [MarkPerStem] = @MarkPerStem, [Duration] = @Duration, [Status] = @Status, [Flags] = @Flags WHERE [Id] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = test.Id;
				sqlCommand.Parameters.Add("@Name", DbType.String).Value = test.Name;
				sqlCommand.Parameters.Add("@Info", DbType.String).Value = test.Info;
				sqlCommand.Parameters.Add("@Size", DbType.Int64).Value = test.Size;
				sqlCommand.Parameters.Add("@MarkPerStem", DbType.Int64).Value = test.MarkPerStem;
				sqlCommand.Parameters.Add("@Duration", DbType.Int64).Value = test.Duration;
				sqlCommand.Parameters.Add("@Status", DbType.Int64).Value = test.Status;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = test.Flags;
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Deletes the test and then its stems in one batch. Score rows for the test are kept, and
		/// GetScores then leaves them out because it joins on the Test table.
		/// </summary>
		public static void DeleteTest(long id)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "DELETE FROM [Test] WHERE [Id] = @Id;DELETE FROM [Stem] WHERE [TestId] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = id;
				
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Unlike the user and test inserts, the new Id comes from last_insert_rowid(), which
		/// reports the latest insert on this connection, so stems need no unique column to be found
		/// again.
		/// </summary>
		public static void CreateStem(Stem stem)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "INSERT INTO [Stem] ([TestId], [Index], [Question], [Option1], [Option2], [Option3], [Option4], [Answer], [Status], [Flags]) VALUES (@TestId, @Index, @Question, @Option1, @Option2, @Option3, @Option4, @Answer, @Status, @Flags)";
				sqlCommand.Parameters.Add("@TestId", DbType.Int64).Value = stem.TestId;
				sqlCommand.Parameters.Add("@Index", DbType.Int64).Value = stem.Index;
				sqlCommand.Parameters.Add("@Question", DbType.String).Value = stem.Question;
				sqlCommand.Parameters.Add("@Option1", DbType.String).Value = stem.Option1;
				sqlCommand.Parameters.Add("@Option2", DbType.String).Value = stem.Option2;
				sqlCommand.Parameters.Add("@Option3", DbType.String).Value = stem.Option3;
				sqlCommand.Parameters.Add("@Option4", DbType.String).Value = stem.Option4;
				sqlCommand.Parameters.Add("@Answer", DbType.Int64).Value = stem.Answer;
				sqlCommand.Parameters.Add("@Status", DbType.Int64).Value = stem.Status;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = stem.Flags;
				sqlCommand.ExecuteNonQuery();
				
				sqlCommand.CommandText = "SELECT last_insert_rowid()";
				stem.Id = (long)sqlCommand.ExecuteScalar();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Rewrites all columns by Id, including TestId and Index, so it can also move a stem to
		/// another test or change its position.
		/// </summary>
		public static void UpdateStem(Stem stem)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "UPDATE [Stem] SET [TestId] = @TestId, [Index] = @Index, [Question] = @Question, [Option1] = @Option1, [Option2] = @Option2, [Option3] = @Option3, [Option4] = @Option4, [Answer] = @Answer, [Status] = @Status, [Flags] = @Flags WHERE [Id] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = stem.Id;
				sqlCommand.Parameters.Add("@TestId", DbType.Int64).Value = stem.TestId;
				sqlCommand.Parameters.Add("@Index", DbType.Int64).Value = stem.Index;
				sqlCommand.Parameters.Add("@Question", DbType.String).Value = stem.Question;
				sqlCommand.Parameters.Add("@Option1", DbType.String).Value = stem.Option1;
				sqlCommand.Parameters.Add("@Option2", DbType.String).Value = stem.Option2;
				sqlCommand.Parameters.Add("@Option3", DbType.String).Value = stem.Option3;
				sqlCommand.Parameters.Add("@Option4", DbType.String).Value = stem.Option4;
				sqlCommand.Parameters.Add("@Answer", DbType.Int64).Value = stem.Answer;
				sqlCommand.Parameters.Add("@Status", DbType.Int64).Value = stem.Status;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = stem.Flags;
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Removes one stem only; the Index values of the remaining stems stay as they are, so gaps
		/// can appear in the order.
		/// </summary>
		public static void DeleteStem(long id)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "DELETE FROM [Stem] WHERE [Id] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = id;
				
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Inserts a score built as an object; the new row's Id is not read back, so score.Id keeps
		/// whatever value it had.
		/// </summary>
		public static void CreateScore(Score score)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "INSERT INTO [Score] ([Date], [UserId], [TestId], [Marks], [Total], [Flags]) VALUES (@Date, @UserId, @TestId, @Marks, @Total, @Flags)";
				sqlCommand.Parameters.Add("@Date", DbType.String).Value = score.Date;
				sqlCommand.Parameters.Add("@UserId", DbType.Int64).Value = score.UserId;
				sqlCommand.Parameters.Add("@TestId", DbType.Int64).Value = score.TestId;
				sqlCommand.Parameters.Add("@Marks", DbType.Double).Value = score.Marks;
				sqlCommand.Parameters.Add("@Total", DbType.Double).Value = score.Total;
				sqlCommand.Parameters.Add("@Flags", DbType.Int64).Value = score.Flags;
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
		
		/// <summary>
		/// Deletes a single score by its row Id.
		/// </summary>
		public static void DeleteScore(long id)
		{
			SQLiteCommand sqlCommand = null;
			
			try
			{
				sqlCommand = new SQLiteCommand(SQLiteConnection);
				
				sqlCommand.CommandText = "DELETE FROM [Score] WHERE [Id] = @Id";
				sqlCommand.Parameters.Add("@Id", DbType.Int64).Value = id;
				
				sqlCommand.ExecuteNonQuery();
			}
			finally
			{
				Destroy(sqlCommand);
			}
		}
	}
}
