/// <summary>
/// One text of the language data: its key and one field per language code, which LocalizationManager
/// reads by name.
/// </summary>
public class XMLLocalizedStringNode
{
	public string id;
	public string en;
	public string de;
	public string fr;
	public string es;
	public string pt;
	public string it;
}
