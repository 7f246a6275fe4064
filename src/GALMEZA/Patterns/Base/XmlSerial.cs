using System.IO;
using System.Xml.Serialization;

namespace GALMEZA.Patterns.Base
{
	public static class XmlSerial
	{
		/// <summary>
		/// A missing, empty or unreadable file gives a new T (an empty list), never null.
		/// </summary>
		public static T ReadXml<T>(string path) where T : new()
		{
			return SaveLoadMatrix.ReadFromXmlFile<T>(path);
		}

		public static string GetXML<T>(T obj)
		{
			using (var writer = new StringWriter())
			{
				new XmlSerializer(typeof(T)).Serialize(writer, obj);
				return writer.ToString();
			}
		}

		public static T GetObjectFromXML<T>(string xml)
		{
			using (var reader = new StringReader(xml))
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}
}
