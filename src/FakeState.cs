/// <summary>
/// Steps of a race against PhotonFakeClient's simulated opponent.
/// </summary>
public enum FakeState
{
    Init,
    OpponentFound,
    ReadyToStart,
    HeroesIsDead,
    Dead,
    Over
}
