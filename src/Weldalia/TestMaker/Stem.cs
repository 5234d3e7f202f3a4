/*
 * Holds one multiple-choice question of a test: the owning test id, its position Index, the
 * question text, four option texts, the answer, a status and flags. Its fields map one-to-one onto
 * the Stem table columns that Host reads and writes.
 */
using System;

namespace Weldalia.TestMaker
{
	[Serializable]
	public class Stem
	{
		private long id;
		public long Id { get { return id; } set { id = value; } }
		
		private long testId;
		public long TestId { get { return testId; } set { testId = value; } }
		
		private long index;
		public long Index { get { return index; } set { index = value; } }
		
		private string question;
		public string Question { get { return question; } set { question = value; } }
		
		private string option1;
		public string Option1 { get { return option1; } set { option1 = value; } }
		
		private string option2;
		public string Option2 { get { return option2; } set { option2 = value; } }
		
		private string option3;
		public string Option3 { get { return option3; } set { option3 = value; } }
		
		private string option4;
		public string Option4 { get { return option4; } set { option4 = value; } }
		
		private long answer;
		public long Answer { get { return answer; } set { answer = value; } }
		
		private bool status;
		public bool Status { get { return status; } set { status = value; } }
		
		private long flags;
		/// <summary>
		/// Read-only: it can only be set through the full constructor, so a Stem made with the
		/// empty constructor has 0 here and CreateStem stores 0.
		/// </summary>
		public long Flags { get { return flags; } }
		
		public Stem() {}
		
		/// <summary>
		/// The argument order matches the column order of the SELECT in Host.GetStems, which passes
		/// columns 0 to 10 straight through.
		/// </summary>
		public Stem(long id, long testId, long index, string question, string option1, string option2, string option3, string option4,long answer, bool status, long flags)
		{
			this.id = id;
			this.testId = testId;
			this.index = index;
			this.question = question;
			this.option1 = option1;
			this.option2 = option2;
			this.option3 = option3;
			this.option4 = option4;
			this.answer = answer;
			this.status = status;
			this.flags = flags;
		}
		
		/// <summary>
		/// Lists and list boxes show the question text.
		/// </summary>
		public override string ToString() { return question; }
	}
}
