/// <summary>
/// Supplies the names Group and g; randomizer rules and weight maps key on Group.
/// </summary>
public class Group : AbstractBaseObject<Group>, IBaseObject {

	public string TypeImpl() {
		return "Group";
	}

	public string ShortTypeImpl() {
		return "g";
	}

}
