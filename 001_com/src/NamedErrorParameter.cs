/// <summary>
/// Name and value pair; ToString joins them as "name=value".
/// </summary>
public class NamedErrorParameter
{
	public string name;
	public string value;

	public const string SERVER_ERROR_CODE = "serverErrorCode";

	public override string ToString ()
	{
		return name + "=" + value;
	}
}
