/// <summary>
/// Forwards static Type and ShortType calls to one shared default-constructed T instance per closed
/// generic type.
/// </summary>
public abstract class AbstractBaseObject<T> where T : IBaseObject, new () {

	protected static T baseObject = new T();

	protected AbstractBaseObject() {
	}

	public static string Type() {
		return baseObject.TypeImpl();
	}

	public static string ShortType() {
		return baseObject.ShortTypeImpl();
	}

}
