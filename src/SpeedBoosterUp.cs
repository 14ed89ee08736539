/// <summary>
/// Supplies the names SpeedBoosterUp and u, the former keying randomizer weight entries.
/// </summary>
public class SpeedBoosterUp : AbstractBaseObject<SpeedBoosterUp>, IBaseObject {

	public string TypeImpl() {
		return "SpeedBoosterUp";
	}

	public string ShortTypeImpl() {
		return "u";
	}

}
