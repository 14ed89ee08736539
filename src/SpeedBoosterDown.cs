/// <summary>
/// Supplies the names SpeedBoosterDown and d, the former keying randomizer weight entries.
/// </summary>
public class SpeedBoosterDown : AbstractBaseObject<SpeedBoosterDown>, IBaseObject {

	public string TypeImpl() {
		return "SpeedBoosterDown";
	}

	public string ShortTypeImpl() {
		return "d";
	}

}
