/// <summary>
/// Supplies the names Star and s; the randomizer zeroes Star weight in multiplayer.
/// </summary>
public class Star : AbstractBaseObject<Star>, IBaseObject {

	public string TypeImpl() {
		return "Star";
	}

	public string ShortTypeImpl() {
		return "s";
	}

}
