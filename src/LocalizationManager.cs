/*
 * Holds every language's strings in memory and serves them by ID for the current language. init
 * must run first: it loads an XML resource into one dictionary per language code and maps a Unity
 * language name to its code. Each node's text is read by reflection from a field named after that
 * code.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using UnityEngine;

public class LocalizationManager {
	
	/// <summary>
	/// Created lazily by the i getter and shared by every caller.
	/// </summary>
	public static LocalizationManager instance;

	#region Private Variables
	//Dictionary that will hold dictionaries for each localized version of the game.
	private Dictionary<string, Dictionary<string,string>> localizedContent;
	
	//Array of languages supported by the game. 
	private string[] languages = new string[]{"en", "de","fr","es","pt","it"};
	
	//Dictionary of the supported unity languages.
	private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();
	#endregion
	
	#region Current Language
	private string _currentLanguage = "en";
	#endregion
	
	#region Getters
	public static LocalizationManager i {
		get {
			if (instance == null) {
				instance = new LocalizationManager();
			}
			return instance;
		}
	}
	
	public string GetText(string ID)
	{
		try
		{
			// An unknown ID returns an empty string.
			return localizedContent[_currentLanguage][ID];
		}
		catch (KeyNotFoundException)
		{
			return string.Empty;
		}
	}
	#endregion
	
	#region Constructor
	public LocalizationManager()
	{
		unityLanguages.Add("English", "en");
		unityLanguages.Add("German", "de");
		unityLanguages.Add("French", "fr");
		unityLanguages.Add("Spanish", "es");
		unityLanguages.Add("Portuguese", "pt");
		unityLanguages.Add("Italian", "it");
		// Slovak has no strings of its own and falls back to English.
		unityLanguages.Add("Slovak", "en");
	}
	#endregion
	
	//Load the strings and put them into the localizedContent variable.
	#region Load Language
	public void initStrings()
	{
		XmlSerializer deserializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));
		TextAsset textAsset = Resources.Load("localized_texts/LStrings") as TextAsset;
		Stream stream = new MemoryStream(textAsset.bytes, false);
		XMLLocalizedStringContainer xmlLocalizedStringContainer = deserializer.Deserialize(stream) as XMLLocalizedStringContainer;
		stream.Close();
		
		// Each code in languages must be the name of a public field on the node type, because
		// GetField looks it up by that string.
		for (int languageIndex = 0; languageIndex < languages.Length; languageIndex++)
		{
			Dictionary<string, string> localizedText = new Dictionary<string,string>();
			string currentLanguage = languages[languageIndex];
			for (int localizedStringIndex = 0; localizedStringIndex < xmlLocalizedStringContainer.xmlLocalizedStringNodes.Count; localizedStringIndex++) 
			{
				//This is a little tricky. It uses reflection to call a field whose string value is the same as the current language.
				//This way each language is supported.
				Type localizedStringType = xmlLocalizedStringContainer.xmlLocalizedStringNodes[localizedStringIndex].GetType();
				FieldInfo fieldInfo = localizedStringType.GetField (currentLanguage);
				string value = (string) fieldInfo.GetValue(xmlLocalizedStringContainer.xmlLocalizedStringNodes[localizedStringIndex]);
				// Every node id must be unique within the resource, since Dictionary.Add throws on
				// a duplicate key.
				localizedText.Add(xmlLocalizedStringContainer.xmlLocalizedStringNodes[localizedStringIndex].id, value);
			}
			localizedContent.Add(currentLanguage, localizedText);
		}
	}
	
	#endregion
	
	#region Setup
	/// <summary>
	/// On Android, reads the default Java locale's language name in US English, such as "German",
	/// and parses it into SystemLanguage. If the Java call throws, as it does off Android, it falls
	/// back to Application.systemLanguage. A name with no matching enum value gives Unknown.
	/// </summary>
	public static SystemLanguage GetApplicationSystemLanguage(){

		string language = "English";

		try{
			AndroidJavaClass javaClass = new AndroidJavaClass("java/util/Locale");
			AndroidJavaObject javaLocale = javaClass.CallStatic<AndroidJavaObject>("getDefault");
			AndroidJavaObject javaUSLocal = javaClass.GetStatic<AndroidJavaObject>("US");
			language = javaLocale.Call<string>("getDisplayLanguage", javaUSLocal); 
		}catch{
			return Application.systemLanguage;
		}

		SystemLanguage currentLanguage;
		try{
			currentLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), language);
		}catch {
			currentLanguage = SystemLanguage.Unknown;
		}
		return currentLanguage;
	}


	/// <summary>
	/// Expects a Unity language name such as "French"; a name not in unityLanguages selects
	/// English.
	/// </summary>
	public void init(string currentLanguage) 
	{
		// Building a fresh dictionary here means each call reloads every language.
		localizedContent = new Dictionary<string, Dictionary<string,string>>();
		initStrings();
		
		string correctLanguage = string.Empty;
		if (unityLanguages.TryGetValue(currentLanguage, out correctLanguage))
		{
			_currentLanguage = correctLanguage;
		}
		else {
			_currentLanguage = "en";
		}
	}
	
	#endregion
}
