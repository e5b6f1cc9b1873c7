using System.Collections.Generic;

/// <summary>
/// The root of the language data file, as XmlSerializer reads it.
/// </summary>
public class XMLLocalizedStringContainer
{
	public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}
