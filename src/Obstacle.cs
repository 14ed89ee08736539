/// <summary>
/// Supplies the names Obstacle and o; randomizer rules and weight maps key on Obstacle.
/// </summary>
public class Obstacle : AbstractBaseObject<Obstacle>, IBaseObject {

	public string TypeImpl() {
		return "Obstacle";
	}

	public string ShortTypeImpl() {
		return "o";
	}

}
