namespace Prime31
{
	public enum EventCategory
	{
		Ads
	}
}
