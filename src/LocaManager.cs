/*
 * Chooses the UI language from the device locale and loads its string table from Resources into
 * the shared loca manager. Static lookups go through instance and locaMgr, so Awake must run
 * first; InitForEditor calls it directly. A locale containing "zh" becomes "cn" and exactly "jp"
 * becomes "ja". The result then passes through the mappings and the supportedLocales list.
 */
using UnityEngine;
using System;
using BrinozaTools;

public class LocaManager : MonoBehaviour 
{
	[Serializable] public sealed class LocaMapping
	{
		public string requestedLoca;
		public string usedLoca;
	}

	//---------------------------------//
	
	private static LocaManager instance;
	private static BrinozaTools.ILocaManager locaMgr;

	//---------------------------------//
	
	public string 		locale 			= "en";
	public string[] 	supportedLocales;
	public LocaMapping[]	mappings;

	//---------------------------------//
	
	public static string baseFileName = "xml/loca_";
	
	//---------------------------------//

	public LocaManager() : base()
	{
		// The most recently constructed component becomes the instance that every static member
		// reads.
		instance = this;
	}

	//---------------------------------//

	public static void InitForEditor()
	{
		instance.Awake();
	}

	//---------------------------------//
	
	public void Awake () 
	{
		locaMgr = BrinozaTools.ILocaManager.Instance ();

		// get locale from device
		string locale = SystemLocaleWrapper.GetPreferredLocale();
		// With no device locale, the inspector default is reloaded through SetLocale.
		if (locale == null || locale == String.Empty)
			SetLocale(this.locale);
		else
		{
			if (locale.Contains("zh"))
				SetLocale("cn");
		
			else if (locale.CompareTo("jp") == 0)
				SetLocale("ja");

			else
				SetLocale(locale);
		}
	}
	
	//---------------------------------//
	
	public static string GetString(string _id)
	{
		if (_id == null || _id == String.Empty)
		{
			Debug.LogError("empty loca id");
			return "ERROR";
		}
		
		// Ids without a dot get a section prefix, so "Title" is looked up as "Default.Title".
		if (_id.IndexOf('.') == -1)
			_id = "Default."+_id;
		
		string s = LocaManager.locaMgr[_id];
		// A missing entry returns a marker string instead of null, so callers always get text.
		if (s == null)
			return "UNKNOWN_LOCA_" + _id;
		
		// convert linebreaks
		s = s.Replace("%BREAK%", "\n");
		
		return s;
	}
	
	//---------------------------------//
	
	public static bool Exists(string _id)
	{
		if (_id.IndexOf('.') == -1)
			_id = "Default."+_id;
		
		return LocaManager.locaMgr[_id] != null;
	}
	
	//---------------------------------//
	
	public static string GetLocale()
	{
		return instance.locale;
	}
	
	//---------------------------------//
	
	public static void SetLocale(string _locale)
	{
		// The locale is resolved before loading, so the file name below always uses the resolved
		// value.
		instance.locale = ValidateLocale (_locale);
		MonoBehaviour.print ("set locale: " + instance.locale + " (requested locale was: " + _locale + ")");
		
		// Loads, for example, "xml/loca_en" when the resolved locale is "en".
		TextAsset textAsset = (TextAsset)Resources.Load(baseFileName + instance.locale);
		locaMgr.LoadFromText (textAsset.bytes);
	}

	//---------------------------------//
	
	private static string ValidateLocale(string _desiredLocale)
	{
		if (instance.mappings != null)
		{
			for (int i = 0; i < instance.mappings.Length; i++)
			{
				// Only the first matching mapping applies. Its target must still appear in
				// supportedLocales to be used.
				if (instance.mappings[i].requestedLoca == _desiredLocale)
				{
					string alternativeLoca = instance.mappings[i].usedLoca;
					Debug.Log("loca mapping triggered: " + _desiredLocale + " -> " + alternativeLoca);

					_desiredLocale = alternativeLoca;
					break;
				}
			}
		}

		for (int l = 0; l < instance.supportedLocales.Length; l++)
		{
			if (instance.supportedLocales[l] == _desiredLocale) 
				return _desiredLocale;
		}
		
		// Unsupported requests keep the current locale. Requesting "fr" while locale is "en" and
		// "fr" is unsupported yields "en".
		return instance.locale;
	}
}
