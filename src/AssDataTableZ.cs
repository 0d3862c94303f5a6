/// <summary>
/// Has no fields and an empty constructor, so it holds no data.
/// </summary>
public class AssDataTableZ
{
	public AssDataTableZ()
	{
	}
}
