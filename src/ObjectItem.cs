/*
 * Describes one placed track object by its type name, variant index and angle index. It converts
 * to and from a compact text form of short type, dash, index, slash and angle. Long and short type
 * names are mapped both ways by comparing against the known object classes, and an unknown name
 * maps to an empty string with a logged warning. Objects uses FullName to pick a pooled object
 * group and the hash form to save and restore track layouts.
 */
using UnityEngine;

public class ObjectItem
{
	private string _type = string.Empty;
	private int _index = 1;
	private int _angleIndex = 0;
	private string _shortType = string.Empty;

	public ObjectItem(string type, int index, int angleIndex)
	{
		_type = type;
		_index = index;
		_angleIndex = angleIndex;
		_shortType = GetShortType(_type);
	}

	public ObjectItem(string hash)
	{
		// Parsing expects at least one '/' and one '-'; e.g. "A-3/5" gives short type A, index 3
		// and angle 5. A number that fails to parse becomes 0, because TryParse overwrites its
		// output on failure.
		var split = hash.Split('/');
		var angle = 0;
		int.TryParse(split[1], out angle);

		var shortTypeAndIndex = split[0].Split('-');
		var index = 1;
		int.TryParse(shortTypeAndIndex[1], out index);

		// Index and angle are stored before GetLongType runs, so its warning reports the parsed
		// values.
		_index = index;
		_angleIndex = angle;
		_type = GetLongType(shortTypeAndIndex[0]);
		_shortType = shortTypeAndIndex[0];
	}
    
	public string type { get { return _type; } }

	public int index { get { return _index; } }

	public int angleIndex { get { return _angleIndex; } }

	public string FullName()
	{
		// Type name, a space, then the index; Objects uses this string as the pool key.
		return _type + " " + _index;
	}

	public string Hash()
	{
		return _shortType + "-" + _index + "/" + _angleIndex;
	}

	public string ShortHash()
	{
		return _shortType + "-" + _index;
	}

	private string GetShortType(string longType)
	{
		string shortType = string.Empty;
		// Compared with the runtime type name, so the long type must equal typeof(...).ToString()
		// exactly.
		if (longType == typeof(Star).ToString())
		{
			shortType = Star.ShortType();
		}
		else if (longType == typeof(Obstacle).ToString())
		{
			shortType = Obstacle.ShortType();
		}
		else if (longType == typeof(SpeedBoosterDown).ToString())
		{
			shortType = SpeedBoosterDown.ShortType();
		}
		else if (longType == typeof(SpeedBoosterUp).ToString())
		{
			shortType = SpeedBoosterUp.ShortType();
		}
        else if (longType == typeof(Group).ToString())
        {
            shortType = Group.ShortType();
        }

		// Every type not listed above falls through to an empty short type, which the Hash output
		// then carries.
		if (shortType == string.Empty)
		{
			Debug.LogWarning("WARNING! Implement short type for current class: " + longType + " index:" + _index + " angleIndex:" + _angleIndex);
		}

		return shortType;
	}

	private string GetLongType(string shortType)
	{
		string longType = string.Empty;
		if (shortType == Star.ShortType())
		{
			longType = Star.Type();
		}
		else if (shortType == Obstacle.ShortType())
		{
			longType = Obstacle.Type();
		}
		else if (shortType == SpeedBoosterDown.ShortType())
		{
			longType = SpeedBoosterDown.Type();
		}
		else if (shortType == SpeedBoosterUp.ShortType())
		{
			longType = SpeedBoosterUp.Type();
		}
        else if (shortType == Group.ShortType())
        {
            longType = Group.Type();
        }
        
		if (longType == string.Empty)
		{
			Debug.LogWarning("WARNING! Implement long type for current class: " + shortType + " index:" + _index + " angleIndex:" + _angleIndex);
		}

		return longType;
	}

	public override string ToString()
	{
		// Returns the hash form, which the ObjectItem(string) constructor parses back.
		return Hash();
	}
}
