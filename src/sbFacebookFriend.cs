using System;

namespace AssemblyCSharp
{
	/// <summary>
	/// A friend (or built-in helper) who can give drops. A struct: sbFacebookManager copies it out of
	/// its lists, changes it and writes it back.
	/// </summary>
	public struct sbFacebookFriend
	{
		public string id;
		public string name;
		public string profilePicURL;
		public int timesHelped;
		public int timesAsHelper;
		public DateTime timeOfHelp;			// The helper is free again 24 hours after this
		public DateTime lastInviteTime;
	}
}
