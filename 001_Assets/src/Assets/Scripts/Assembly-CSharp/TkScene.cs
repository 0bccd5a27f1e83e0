/*
 * Scene type whose loader-visibility override only calls the base.
 */
using UnityEngine;
using Saga.Database.Entities;

public class TkScene : IScene
{
    public override void OnLoaderVisibilityChanged(bool value)
    {
        base.OnLoaderVisibilityChanged(value);
    }
}
