/// <summary>
/// Analytics timing categories.
/// </summary>
public enum TimingCategory
{
  Networking,
}
