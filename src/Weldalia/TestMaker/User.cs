/*
 * Holds one account: id, display name, username, stored password string, an enabled status and a
 * flags bit set whose one defined bit, Admin, marks administrators. Flags can only be changed
 * through IsAdmin, and ToString gives the display name.
 */
using System;

namespace Weldalia.TestMaker
{
	[Serializable]
	public class User
	{
		private long id;
		public long Id { get { return id; } set { id = value; } }
		
		private string name;
		public string Name { get { return name; } set { name = value; } }
		
		private string username;
		public string Username { get { return username; } set { username = value; } }
		
		private string password;
		public string Password { get { return password; } set { password = value; } }
		
		private bool status;
		public bool Status { get { return status; } set { status = value; } }
		
		private long flags;
		public long Flags { get { return flags; } }
		
		public bool IsAdmin
		{
			get { return (flags & UserFlag.Admin) != 0; }
			set
			{
				if (value)
				{
					flags |= UserFlag.Admin;
				}
				else
				{
					// XOR runs only when the bit is set, so it can only clear it: flags 3 becomes
					// 2, and flags 2 stays 2.
					if (IsAdmin) flags ^= UserFlag.Admin;
				}
			}
		}
		
		public User() {}
		
		public User(long id, string name, string username, string password, bool status, long flags)
		{
			this.id = id;
			this.name = name;
			this.username = username;
			this.password = password;
			this.status = status;
			this.flags = flags;
		}
		
		public override string ToString() { return name; }
	}
	
	public class UserFlag
	{
		public const long Admin = 1;
	}
}
