/*
 * XML shape of a NameCollection whose Name elements carry one name each in a value attribute.
 * RandomName picks one uniformly and throws when the list is empty.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

public class FacebookName {
  [XmlAttribute("value")]
  public string Value;
}

[XmlRoot("NameCollection")]
public class FacebookNameContainer {
  [XmlArray("Names")]
  [XmlArrayItem("Name")]
  public List<FacebookName> names = new List<FacebookName>();
	
	public string RandomName() {
		return names[UnityEngine.Random.Range(0, names.Count)].Value;
	}
}
