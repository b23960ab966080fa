/// <summary>
/// Reads a level text line by line; Close and Dispose end the reading.
/// </summary>
public class FastStringReader : System.IO.StringReader
{
	public FastStringReader(string text) : base(text)
	{
	}
}
