/*
 * Holds one stored result of a user taking a test: ids, date text, marks, total and a flags
 * bitmask, plus user and test names that only Host.GetScores fills from its joins. FlagText turns
 * the bitmask into one label.
 */
using System;

namespace Weldalia.TestMaker
{
	[Serializable]
	public class Score
	{
		private long id;
		public long Id { get { return id; } set { id = value; } }
		
		private string date;
		public string Date { get { return date; } set { date = value; } }
		
		private long userId;
		public long UserId { get { return userId; } set { userId = value; } }
		
		private long testId;
		public long TestId { get { return testId; } set { testId = value; } }
		
		private long marks;
		public long Marks { get { return marks; } set { marks = value; } }
		
		private long total;
		public long Total { get { return total; } set { total = value; } }
		
		private long flags;
		public long Flags { get { return flags; } set { flags = value; } }
		
		/// <summary>
		/// Set by the joined query only; both constructors leave these null.
		/// </summary>
		public string User;
		public string Test;
		
		public string FlagText
		{
			get
			{
				// Checked in this order, so the first set bit wins: flags 3 (Finished and
				// Terminated) gives "Finished", 6 gives "Terminated", and 0 gives "Unknown".
				if ((flags & ScoreFlag.Finished) != 0) return "Finished";
				if ((flags & ScoreFlag.Terminated) != 0) return "Terminated";
				if ((flags & ScoreFlag.TimedUp) != 0) return "TimedUp";
				return "Unknown";
			}
		}
		
		public Score() {}
		
		public Score(long id, string date, long userId, long testId, long marks, long total, long flags)
		{
			this.id = id;
			this.date = date;
			this.userId = userId;
			this.testId = testId;
			this.marks = marks;
			this.total = total;
			this.flags = flags;
		}
		
		/// <summary>
		/// Shows the user name in lists; it is null unless the object came from Host.GetScores.
		/// </summary>
		public override string ToString() { return User; }
	}
	
	/// <summary>
	/// Each value is a distinct power of two, so the flags can be combined with | and tested with
	/// &amp;.
	/// </summary>
	public class ScoreFlag
	{
		public const long Finished = 1;
		
		public const long Terminated = 0x02;
		
		public const long TimedUp = 0x04;
	}
}
