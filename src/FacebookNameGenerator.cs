/*
 * Makes names for fake opponents: a random first name from an XML text resource and one random
 * capital letter as surname. The generic helpers read any XmlSerializer type from a Resources text
 * asset or a string, and can write one to a file.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class FacebookNameGenerator {
	public static string GenerateName() {
		// The resource is loaded and parsed again on every call; nothing is cached.
		FacebookNameContainer container = DeserializeTextAsset<FacebookNameContainer>("Texts/FacebookNames");
		
		return container.RandomName();
	}

	public static string GenerateSurname() {
		const string possibleLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		// The int overload of Range excludes its upper bound, so index runs from 0 to 25.
		int index = UnityEngine.Random.Range(0, possibleLetters.Length);
		return possibleLetters[index].ToString();
	}
	
	public static T DeserializeTextAsset<T>(string filename) {
		TextAsset textAsset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		if(textAsset == null) {
			Debug.LogError("Could not load text asset " + filename);
		}
		return DeserializeString<T>(textAsset.ToString());
	}
	
	public static T DeserializeString<T>(string xml) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		StringReader stringReader = new StringReader(xml);
		XmlTextReader reader = new XmlTextReader(stringReader);
		// With no resolver, external entities and DTDs are not fetched while parsing.
		reader.XmlResolver = null;
		T info = (T)serializer.Deserialize(reader);
		reader.Close();
		stringReader.Close();
		return info;
	}
	
	public static void SerializeObject<T>(string filename, T data) {
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		TextWriter textWriter = new StreamWriter(filename);
		serializer.Serialize(textWriter, data);
		textWriter.Close();
	}
	
}
