/*
 * Simulates a network opponent for offline play by reporting itself always connected, ignoring
 * network events and driving a FakeState machine from Service without calling the base Service.
 * TryConnect makes this side the creator and subscribes to the opponent hero's collision events,
 * and TryDisconnect removes them and ends the match. Service leaves Init by generating the finish
 * distance and an obstacle collide chance and raising OpponentFound. The collision handlers then
 * roll dice to decide how the simulated opponent reacts.
 */
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using System;

public class PhotonFakeClient : PhotonBaseClient
{
    private FakeState _state;
    /// <summary>
    /// Percent chance, compared against a roll from 0 to 99, that the opponent reacts to an
    /// obstacle.
    /// </summary>
    private float _obstaclesCollideChance;


    #region Properties
    public override bool IsConnected { get { return true; } }

    public FakeState state { get { return _state; } private set { _state = value; } }
    #endregion

    #region Methods
    public override void TryConnect()
    {
        Reset();

        isCreator = true;

        Game.Instance.heroesOpponent.CollidedWithObstacle += OnHeroesOpponentCollidedWithObstacle;

        Game.Instance.heroesOpponent.CollidedWithSpeedBooster += OnHeroesOpponentCollidedWithSpeedBooster;
        Game.Instance.heroesOpponent.CollidedWithFinishIndicator += OnHeroesOpponentCollidedWithFinishIndicator;
    }

    public override void TryDisconnect()
    {
        Game.Instance.heroesOpponent.CollidedWithObstacle -= OnHeroesOpponentCollidedWithObstacle;

        Game.Instance.heroesOpponent.CollidedWithSpeedBooster -= OnHeroesOpponentCollidedWithSpeedBooster;
        Game.Instance.heroesOpponent.CollidedWithFinishIndicator -= OnHeroesOpponentCollidedWithFinishIndicator;
        state = FakeState.Over;
    }

    protected override void Reset()
    {
        base.Reset();
        state = FakeState.Init;
    }

    public override void OnEvent(EventData photonEvent)
    {
    }

    public override void OnOpponentFound(OpponentFoundEventArgs e)
    {
        base.OnOpponentFound(e);
    }

    public override void Service()
    {
        switch (state)
        {
            case FakeState.Init:
                // IsConnected is always true here, so this runs on the first Service call after
                // Reset.
                if (IsConnected && !isOpponentConnected)
                {
                    isOpponentConnected = true;
                    GameplayController.Instance.finishScore = GenerateDistance();
                    GenerateObstalceCollideChance();
                    OnOpponentFound(new OpponentFoundEventArgs("fakeID", "fakePlayfabID"));
                    state = FakeState.OpponentFound;
                }
                break;
            // Moves to Dead only once the local hero's score falls below the opponent's.
            case FakeState.HeroesIsDead:
                if (Game.Instance.heroes.score < Game.Instance.heroesOpponent.score)
                {
                    state = FakeState.Dead;
                }
                break;
            // Dead lasts a single Service call before Over.
            case FakeState.Dead:
                state = FakeState.Over;
                break;
        }
    }

    public override void SendEventReadyToStart()
    {
        GameplayController.Instance.OnHeroesOpponentReady();
        // The opponent is declared ready at once, since there is no peer to answer.
        state = FakeState.ReadyToStart;
    }

    public override void SendEventStopGame()
    {
    }

    public override void SendEventSynchronize(float speed, float z, float gameTime)
    {
    }

    public override void SendEventHeroesIsFinished(float gameTime)
    {
        // The Over check keeps the opponent's finish from being reported twice, because the finish
        // indicator handler can also report it.
        if (Game.Instance.heroesOpponent.isAccelerating && state != FakeState.Over)
        {
            GameplayController.Instance.OnHeroesOpponentFinished(gameTime);
            state = FakeState.Over;
        }
    }

    //AI
    private void OnHeroesOpponentCollidedWithObstacle(object sender, CollideHeroesEventArgs<ObstacleObject> evt)
    {
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand < _obstaclesCollideChance)
        {
            Game.Instance.heroesOpponent.OnCollideWithObstaclesInMP();
        }
    }

    private void OnHeroesOpponentCollidedWithSpeedBooster(object sender, CollideHeroesEventArgs<SpeedBoosterObject> evt)
    {
        int rand = UnityEngine.Random.Range(0, 100);
        // Up boosters produce a sync package 30% of the time and down boosters 10%, built from the
        // opponent's own speed and position as if a peer had sent it.
        if (evt.target as SpeedBoosterUpObject)
        {
            if (rand < 30)
            {
                GameplayController.Instance.ProcessEventInfoPackage(new EventInfoPackage(GameplayController.Instance.gameTime, Game.Instance.heroesOpponent.speed, Game.Instance.heroesOpponent.thisTransform.position.z));
            }
        }
        else if (evt.target as SpeedBoosterDownObject)
        {
            if (rand < 10)
            {
                GameplayController.Instance.ProcessEventInfoPackage(new EventInfoPackage(GameplayController.Instance.gameTime, Game.Instance.heroesOpponent.speed, Game.Instance.heroesOpponent.thisTransform.position.z));
            }
        }
    }

    private void OnHeroesOpponentCollidedWithFinishIndicator(object sender, CollideHeroesEventArgs<FinishIndicator> evt)
    {
        if (Game.Instance.heroesOpponent.isAccelerating && state != FakeState.Over)
        {
            GameplayController.Instance.OnHeroesOpponentFinished(GameplayController.Instance.gameTime);
            state = FakeState.Over;
        }
    }

    private void GenerateObstalceCollideChance()
    {
        // Example: rating 1200 gives level 5 - 1 = 4, so the chance is 4 ×
        // PhotonOpponentObstaclesCollideRatio. From rating 5001 upward the level is zero or
        // negative, so no roll succeeds.
        int level = 5 - (SocialController.Instance.user.rating - 1) / 1000;
        _obstaclesCollideChance = Consts.PhotonOpponentObstaclesCollideRatio * level;
    }
    #endregion
}
