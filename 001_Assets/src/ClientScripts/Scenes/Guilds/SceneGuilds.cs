/*
 * Guilds scene whose Start does nothing and whose ButtonClick switch has no cases.
 */
using System;
using UnityEngine;
using ALTEVEL;

public class SceneGuilds : IScene
{



    void Start()
    {
    }

    public void ButtonClick(AuctionButton.Action action)
    {
        switch (action)
        {

        }
    }

}
