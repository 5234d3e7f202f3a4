/*
 * Holds one test's settings: name, description, stem count, marks per stem, duration, status and a
 * flags bitmask whose bits are read and changed through Randomize and InPercentage. Stems and
 * Scores query the database through Host on every read, using this test's id. The id constructor
 * loads a stored test and throws when none exists.
 */
using System;

namespace Weldalia.TestMaker
{
	[Serializable]
	public class Test
	{
		private long id;
		public long Id { get { return id; } set { id = value; } }
		
		private string name;
		public string Name { get { return name; } set { name = value; } }
		
		private string info;
		public string Info { get { return info; } set { info = value; } }
		
		private long size;
		public long Size { get { return size; } set { size = value; } }
		
		private long markPerStem;
		public long MarkPerStem { get { return markPerStem; } set { markPerStem = value; } }
		
		private long duration;
		public long Duration { get { return duration; } set { duration = value; } }
		
		private bool status;
		public bool Status { get { return status; } set { status = value; } }
		
		private long flags;
		/// <summary>
		/// There is no setter, so the bits can only be changed through Randomize and InPercentage
		/// or set by a constructor.
		/// </summary>
		public long Flags { get { return flags; } }
		
		public bool Randomize
		{
			get { return (flags & TestFlag.Randomize) != 0; }
			set
			{
				if (value)
				{
					flags |= TestFlag.Randomize;
				}
				else
				{
					// XOR clears the bit only after the check confirms it is set, because XOR on
					// an unset bit would set it; for example, flags 3 with Randomize set to false
					// becomes 2.
					if (Randomize) flags ^= TestFlag.Randomize;
				}
			}
		}
		
		public bool InPercentage
		{
			get { return (flags & TestFlag.Percentage) != 0; }
			set
			{
				if (value)
				{
					flags |= TestFlag.Percentage;
				}
				else
				{
					if (InPercentage) flags ^= TestFlag.Percentage;
				}
			}
		}
		
		/// <summary>
		/// Not cached: each read runs a new query. A Test with id 0 gets the stems of all tests,
		/// and its Scores come back empty unless a stored test has Id 0.
		/// </summary>
		public Stem[] Stems
		{
			get { return Host.GetStems(id); }
		}
		
		public Score[] Scores
		{
			get { return Host.GetScores(id); }
		}
		
		public Test() {}
		
		/// <summary>
		/// Copies the first row returned by Host.GetTest. An id of 0 or less, or one with no stored
		/// row, throws ArgumentException, so no partly filled object is returned.
		/// </summary>
		public Test(long id)
		{
			if (id > 0)
			{
				Test[] tests = Host.GetTest(id);
				
				if (tests.Length > 0)
				{
					this.id = tests[0].id;
					name = tests[0].name;
					info = tests[0].info;
					size = tests[0].size;
					markPerStem = tests[0].markPerStem;
					duration = tests[0].duration;
					status = tests[0].status;
					flags = tests[0].flags;
					
					return;
				}
			}
			
			throw new ArgumentException("Invalid test id '" + id + "'");
		}
		
		public Test(long id, string name, string info, long size, long markPerStem, long duration, bool status, long flags)
		{
			this.id = id;
			this.name = name;
			this.info = info;
			this.size = size;
			this.markPerStem = markPerStem;
			this.duration = duration;
			this.status = status;
			this.flags = flags;
		}
		
		public override string ToString() { return name; }
	}
	
	/// <summary>
	/// Bit values for Test.Flags; having both bits set gives 3.
	/// </summary>
	public class TestFlag
	{
		public const long Randomize = 1;
		
		public const long Percentage = 2;
	}
}
