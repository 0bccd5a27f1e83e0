/*
 * Base component for scene environment pieces, with an id and overridable show and hide hooks.
 */
using UnityEngine;
using Saga.Database.Entities;

public class EnvironmentElement : MonoBehaviour
{
    public string id = string.Empty;

    public virtual void Start()
    {
    }

    public virtual void show()
    {
    }

    public virtual void hide()
    {
    }
}
