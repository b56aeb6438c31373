/// <summary>
/// A Facebook user: id and full name.
/// </summary>
public class FacebookUser
{
	public FacebookUser(string id, string name)
	{
		Id = id;
		Name = name;
	}

	public string Id { get; private set; }

	public string Name { get; private set; }

	public override string ToString()
	{
		return Name + " (" + Id + ")";
	}
}
