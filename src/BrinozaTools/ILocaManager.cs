using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BrinozaTools
{
	/// <summary>
	/// Reads a loca file and maps "Section.ID" to its text. The file is plain XML:
	/// &lt;loca&gt;&lt;section name="Default"&gt;&lt;text id="LABEL_DAY"&gt;Day&lt;/text&gt;...&lt;/section&gt;&lt;/loca&gt;
	/// </summary>
	public class ILocaManager
	{
		//---------------------------------//
		
		private static ILocaManager instance;
		
		private Dictionary<string, string> texts = new Dictionary<string, string>();
		
		//---------------------------------//
		
		public static ILocaManager Instance()
		{
			if (instance == null)
				instance = new ILocaManager();
			
			return instance;
		}
		
		//---------------------------------//
		
		/// <summary>
		/// The text of "Section.ID", or null if the loaded file has none.
		/// </summary>
		public string this[string _id]
		{
			get
			{
				string s;
				if (_id == null || !texts.TryGetValue(_id, out s))
					return null;
				
				return s;
			}
		}
		
		//---------------------------------//
		
		/// <summary>
		/// Replaces the texts with those of the given loca file.
		/// </summary>
		public void LoadFromText(byte[] _bytes)
		{
			XmlDocument doc = new XmlDocument();
			using (MemoryStream stream = new MemoryStream(_bytes))
			{
				doc.Load(stream);
			}
			
			texts.Clear();
			foreach (XmlNode section in doc.DocumentElement.SelectNodes("section"))
			{
				string name = ((XmlElement)section).GetAttribute("name");
				foreach (XmlNode text in section.SelectNodes("text"))
				{
					texts[name + "." + ((XmlElement)text).GetAttribute("id")] = text.InnerText;
				}
			}
		}
	}
}
