/*
 * Carries one social friend's id and name, set only through the two-argument constructor; the
 * private setters keep both read-only outside the class, and ToString prints them as id/name.
 */
using System;
using JetBrains.Annotations;
using GameLogicSupport.Json;

namespace A
{
	public sealed class SocialFriend
	{
	    string _id;
	    string _name;

		[UsedImplicitly]
		public SocialFriend()
		{
		}

		public SocialFriend(string id, string name)
		{
		    Id = id;
		    Name = name;
		}

	    [Json]
		public string Id
	    {
	        get { return _id; }
	        private set { _id = value; }
	    }

	    [Json]
		public string Name
	    {
	        get { return _name; }
	        private set { _name = value; }
	    }

		public override string ToString()
		{
		    return String.Format("{0}/{1}", Id, Name);
		}
	}
}
