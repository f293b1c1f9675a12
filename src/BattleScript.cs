/*
 * Maps each side to the SideScript found by object name in Awake. GetPlace resolves a Position
 * first through its side and then through that side's Places dictionary, and it throws if either
 * key is missing.
 */
using Assets;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleScript : MonoBehaviour
{
    public Dictionary<Side.Sides, SideScript> Sides { get; private set; }
    
    private void Awake()
    {
        Sides = new Dictionary<Side.Sides, SideScript>();
        Sides.Add(Side.Sides.Left, GameObject.Find("LeftSide").GetComponent<SideScript>());
        Sides.Add(Side.Sides.Right, GameObject.Find("RightSide").GetComponent<SideScript>());
    }

    public PlaceScript GetPlace(Position position) {
        return Sides[position.Side].Places[position];
    }
}
