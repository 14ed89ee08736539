/// <summary>
/// Which client SocialController races through: the realtime server, or the local fake opponent.
/// </summary>
public enum PhotonClientType
{
    Original,
    Fake
}
