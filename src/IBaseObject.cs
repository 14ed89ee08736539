/// <summary>
/// A layout entry type: its name in the rule strings and its one-letter code in the hash.
/// </summary>
public interface IBaseObject
{
    string TypeImpl();

    string ShortTypeImpl();
}
